/*
 * Wires the quiz pause menu buttons in Start. Continue closes the menu through the assigned
 * InitUIQuiz, which unfreezes the game, and Journal, Restart and Exit each open their MenuScreen
 * screen.
 */
using SydaNex.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerQuizPauseMenu : MonoBehaviour
    {

        [SerializeField] private Button _buttonContinue;
        [SerializeField] private Button _buttonJournal;
        [SerializeField] private Button _buttonRestart;
        [SerializeField] private Button _buttonExit;

        [SerializeField] private InitUIQuiz _initUI;


        private MenuScreen _menuScreen;
        private void Start()
        {
            // MenuScreen is fetched here, so the lambdas below use it only after Start has run;
            // RequireComponent ensures the component exists.
            _menuScreen = GetComponent<MenuScreen>();

            _buttonContinue?.onClick.AddListener(() => 
            {
                _initUI.ClosePauseMenu();
            });
            _buttonJournal?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.QuizJournalActions);
                
            });
            _buttonRestart?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.RestartConfirmation);
            });
            _buttonExit?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.ExitConfirmation);
            });
        }

        private void Update()
        {
        }
    }
}
