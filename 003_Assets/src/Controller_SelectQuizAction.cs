/*
 * Detail screen for the quiz chosen on the quiz list. On every enable it shows
 * UIMenuManager.SelectedQuizDescriptor's title. Start loads the quiz's scene with a loading
 * screen. Journal opens the QuizJournalActions screen, which lists the unlocked questions.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using TordeLix.ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerSelectQuizAction : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _title;
        [SerializeField]
        private Button _buttonStart;
        [SerializeField]
        private Button _buttonJournal;

        private MenuScreen _menuScreen;

        void Start()
        {
            _menuScreen = GetComponent<MenuScreen>();
            _buttonStart?.onClick.AddListener(() => LoadLevel());
            // The listeners are wired once in Start. Re-enabling the screen only refreshes the
            // title.
            _buttonJournal?.onClick.AddListener(() => { _menuScreen.OpenOtherScreen(MenuScreen.MenuType.QuizJournalActions, true); });
        }

        private void OnEnable()
        {
            // Without a selected quiz, the title keeps whatever text it had.
            if(Singleton<UIMenuManager>.Instance.SelectedQuizDescriptor != null)
            {
                _title.text = Singleton<UIMenuManager>.Instance.SelectedQuizDescriptor.Title;
            }
        }

        private void LoadLevel()
        {
            UIMenuManager uiMenuManager = Singleton<UIMenuManager>.Instance;
            GameDescriptor gameDescriptor = uiMenuManager.GameDescriptor;
            // SelectedQuizDescriptor is dereferenced without a check, so a quiz must be selected
            // before Start is clicked.
            string scenePath = uiMenuManager.SelectedQuizDescriptor.ScenePath;
            SceneTransitionManager.LoadSceneWithLoadingScreen(gameDescriptor, scenePath);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
