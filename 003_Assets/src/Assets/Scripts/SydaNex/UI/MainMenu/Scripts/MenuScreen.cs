/*
 * Each menu screen is a child GameObject of a MenuManager and is shown or hidden by activating it.
 * In Awake a screen finds that manager on its parent and routes its back button to BackNavigation.
 * Screens ask the manager to open or close other screens by MenuType, optionally naming themselves
 * as the opener, which Open keeps as the back target. On enable, after a save load on main
 * screens, and on any key or gamepad press while nothing is selected, the screen re-selects its
 * initial navigation element so keyboard and gamepad input regain focus.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Linq;

namespace SydaNex.UI
{
    /// <summary>
    /// The game scene using the screen system is only single scene for simplicity's sake. This class
    /// is used to facilitate the navigation between the main menu and various submenu screens.
    /// </summary>
    public class MenuScreen : MonoBehaviour
    {
        /// <summary>
        /// These values identify screens in OpenOtherScreen and CloseOtherScreen calls. Each screen
        /// declares its own value through the serialized _menuType.
        /// </summary>
        public enum MenuType
        {
            Unspecified,
            Main,
            Play,
            SelectLevel,
            SelectQuiz,
            Settings,
            Credits,
            Quit,
            Profiles,
            ProfileActions,
            RenameProfile,
            DeleteConfirm,
            CreateProfile,
            Feedback,
            SelectLevelAction,
            JournalActions,
            JournalActionStatistics,
            JournalActionGreenSecrets,
            JournalActionCompletedQuests,
            JournalActionCompletedQuestsTasks,
            LearningJournal,
            ExitConfirmation,
            RestartConfirmation,
            QuizJournalActions,
            QuizJournalActionStatistics,
            QuizJournalActionUnlockedQuestions,
            SelectQuizAction,
            GraphicsSettings,
            Legal,
            AudioSettings,
            Language,
            TOC,
            ResetSettings,
            Questionnaires
        }

        /// <summary>
        /// The type of the menu
        /// </summary>
        [SerializeField]
        private MenuType _menuType;

        /// <summary>
        /// This flag marks a root screen. Going back from a root screen closes the whole menu
        /// manager, and only root screens re-select focus after a save load.
        /// </summary>
        [SerializeField]
        private bool _isMainScreen;
        public MenuType Type => _menuType;
        public bool IsMainScreen => _isMainScreen;

        /// <summary>
        /// The menu who opened this screen
        /// </summary>
        private MenuScreen _backNavigationScreen;

        /// <summary>
        /// This is the serialized default focus target. ControllerProfileMain replaces it at
        /// runtime through RuntimeInitialNavigationElement.
        /// </summary>
        [SerializeField]
        private MenuButton _initialNavigationElement;
        public MenuButton RuntimeInitialNavigationElement
        {
            get => _initialNavigationElement;
            set => _initialNavigationElement = value;
        }


        /// <summary>
        /// This button is optional. When it is assigned, Awake makes it call BackNavigation.
        /// </summary>
        [SerializeField]
        private Button _backButton;

        /// <summary>
        /// Time at which the MenuScreen was last opened
        /// </summary>
        private float _lastOpenTime;

        /// <summary>
        /// This manager is found on the parent in Awake and stays null if the parent has none.
        /// </summary>
        private MenuManager _mainMenuManager;




        /// <summary>
        /// Open this screen
        /// </summary>
        /// <param name="screenWhoOpened"></param>
        public void Open(MenuScreen screenWhoOpened = null)
        {
            // A null opener keeps the previous back target. For example, reopening a screen with
            // followNavigation false still goes back where it went before.
            if (screenWhoOpened != null)
            {
                _backNavigationScreen = screenWhoOpened;
            }

            // This uses unscaled real time, so the value does not depend on Time.timeScale while
            // the game is paused.
            _lastOpenTime = Time.realtimeSinceStartup;
            gameObject.SetActive(true);
        }

        public bool OpenOtherScreen(MenuType menuType, bool followNavigation = true)
        {
            // With true, this screen is passed as the opener. With false, null is passed instead.
            return _mainMenuManager.OpenScreen(menuType, followNavigation ? this : null);
        }

        public void CloseOtherScreen(MenuType menuType)
        {
            _mainMenuManager.CloseScreen(menuType);
        }


        /// <summary>
        /// Close this screen
        /// </summary>
        public void Close()
        {
            // Only an active screen is deactivated, so closing a screen that is already closed
            // does nothing.
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
    
                float currentTime = Time.realtimeSinceStartup;

                float timeDifference = currentTime - _lastOpenTime;

    
            }
        }

        public void BackNavigation()
        {
            // This guards the case where Awake found no MenuManager on the parent.
            if (_mainMenuManager == null)
            {
                Printer.Warning("I do not have a main manager, should not happen");
                return;
            }
            // A root screen has no back target, so back closes the manager itself.
            if (_isMainScreen) {
                _mainMenuManager.Close();
            }
            else
            {
                // The stored opener is handed back to the manager. If no screen ever opened this
                // one with navigation, the value is still null here.
                _mainMenuManager.OpenScreen(_backNavigationScreen, null);
            }
        }


        private void OnEnable()
        {
            // Restores keyboard and gamepad focus each time the screen becomes active.
            RuntimeInitialNavigationElement?.ForceSelect();
            if (_isMainScreen)
            {
                // Main screens also re-select after a save slot is loaded, and OnDisable removes
                // this handler again.
                GameCreator.Runtime.Common.SaveLoadManager.Instance.EventAfterLoad += AfterLoad;
            }
        }
        private void OnDisable()
        {
            // The instance check skips unsubscribing when no save manager instance is available.
            if (_isMainScreen && GameCreator.Runtime.Common.SaveLoadManager.Instance != null)
            {
                GameCreator.Runtime.Common.SaveLoadManager.Instance.EventAfterLoad -= AfterLoad;
            }
        }


        private void AfterLoad(int slot)
        {
            Printer.Info("Force select after load");
            RuntimeInitialNavigationElement?.ForceSelect();
        }
        private void Awake()
        {
            // Screens must be direct children of the MenuManager. Otherwise the warning is logged
            // and the back button is left unwired.
            if (!gameObject.transform.parent.TryGetComponent(out _mainMenuManager))
            {
                Printer.Warning("My parent is not a menu manager, should not happen! Fix error");
                return;
            }
            if (_backButton != null)
            {
                _backButton.onClick.AddListener(() =>
                {
                    BackNavigation();
                });
            }
        }

        // Update is called once per frame
        void Update()
        {
            // This runs only when focus is lost. For example, once the selection is cleared, the
            // next key or gamepad press puts focus back on the initial element.
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
            {
        
                // No UI element is selected; process navigation input
                if (Keyboard.current != null && Keyboard.current.anyKey.isPressed ||
                    Gamepad.current != null && Gamepad.current.allControls.Any(control => control.IsPressed()))
                {
                    RuntimeInitialNavigationElement?.ForceSelect();
                }
            }
        }
    }
}
