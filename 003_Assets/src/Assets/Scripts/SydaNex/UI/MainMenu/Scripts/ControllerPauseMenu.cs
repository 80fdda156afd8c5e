/*
 * Wires the pause menu's buttons in Start. Continue asks InitUI to close the pause menu. Journal,
 * Restart, Exit and Settings each open their matching screen through MenuScreen. Those four use
 * the default followNavigation of true, so this pause screen is named as the opener for back
 * navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using SydaNex.Managers;
using SydaNex.Scene;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerPauseMenu : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        
        [SerializeField]
        private Button _buttonContinue;
        
        [SerializeField]
        private Button _buttonJournal;
        
        [SerializeField]
        private Button _buttonSettings;
        
        [SerializeField]
        private Button _buttonRestart;
        
        [SerializeField]
        private Button _buttonExit;
        
        /// <summary>
        /// Continue is routed through this InitUI reference rather than through MenuScreen, so
        /// closing the pause menu is left to InitUI.
        /// </summary>
        [SerializeField]
        private InitUI _initUI;

        // Start is called before the first frame update
        private void Start()
        {
            _menuScreen = GetComponent<MenuScreen>();
        
            _buttonContinue?.onClick.AddListener(() =>
            {
                // This is the only button that does not open another menu screen.
                _initUI.ClosePauseMenu();
            });
            
            _buttonJournal?.onClick.AddListener(() =>
            {
                // These calls rely on the default followNavigation of true, which passes this
                // screen as the opener.
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.JournalActions);
            });
            _buttonRestart?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.RestartConfirmation);
            });
            _buttonExit?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.ExitConfirmation);
            });
            
            _buttonSettings?.onClick.AddListener(() =>
            {
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.Settings);
            });
        }

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
