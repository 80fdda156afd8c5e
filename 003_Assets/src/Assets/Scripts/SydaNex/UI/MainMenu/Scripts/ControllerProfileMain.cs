/*
 * Controls the profile hub screen, with buttons to browse profiles, create a new one, or return to
 * the main scene. Awake caches the MenuScreen, because Awake runs before OnEnable and OnEnable
 * already needs it. Start registers the click handlers. OnEnable runs on every reopen, hides the
 * browse button when there are no profiles and picks the button that gets initial focus. Both
 * Start and OnEnable stop early if the content panel is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using SydaNex.Managers;
using SydaNex.Scene;
using TordeLix.ScriptableObjects;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerProfileMain : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private Button _buttonOpenProfiles;
        [SerializeField]
        private Button _buttonCreateNewPlayer;
        [SerializeField]
        private Button _buttonBack;


        /// <summary>
        /// This is only checked for null, and its absence stops both the handler setup and the
        /// focus setup.
        /// </summary>
        [SerializeField] private GameObject _contentPanel;


        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
        }


        // Start is called before the first frame update
        private void Start()
        {
            // Without the panel no click handlers are added, so none of the three buttons respond.
            if (_contentPanel == null)
            {
                Printer.Warning("No content panel. Please fix");
                return;
            }
            _buttonOpenProfiles.onClick.AddListener(() =>
            {
                // true passes this screen as the opener, so back navigation from the profiles
                // screen can return here.
                bool followNavigation = true;
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.Profiles, followNavigation);
            });
            
            _buttonCreateNewPlayer.onClick.AddListener(() =>
            {
                bool followNavigation = true;
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.CreateProfile, followNavigation);
            });


            _buttonBack?.onClick.AddListener(() =>
            {
                GameDescriptor gameDescriptor = GameManager.Instance.GameDescriptor;
                // Without a game descriptor there is no main scene to read, so the click is
                // ignored.
                if (gameDescriptor == null)
                {
                    return;
                }
                
                // The main scene name comes from the descriptor's UI settings, the same source
                // ControllerExitConfirmation uses.
                string mainScene = gameDescriptor.UIDescriptor.MainScene;
                SceneTransitionManager.LoadSceneWithLoadingScreen(gameDescriptor, mainScene);
            });
        }

        private void OnEnable()
        {
            if (_contentPanel == null)
            {
                Printer.Warning("Content panel not setup, exiting");
                return;
            }
            
            // Check if the list is empty
            bool showProfilesButton = !GameCreator.Runtime.Common.Singleton<ProfileManager>.Instance.IsEmpty;
            // For example, with zero profiles the browse button is hidden and focus goes to
            // create-new. With one or more, browse is shown and focused.
            _buttonOpenProfiles.gameObject.SetActive(showProfilesButton);
   
            if (showProfilesButton)
            {
                // This overwrites the screen's serialized initial element at runtime. MenuScreen
                // re-selects this element after loads and when input arrives with nothing
                // selected.
                _menuScreen.RuntimeInitialNavigationElement = _buttonOpenProfiles.GetComponent<MenuButton>();
            }
            else
            {
                _menuScreen.RuntimeInitialNavigationElement = _buttonCreateNewPlayer.GetComponent<MenuButton>();
            }
            // MenuScreen's own OnEnable may have selected the previous element, so the new choice
            // is applied here immediately.
            _menuScreen.RuntimeInitialNavigationElement?.ForceSelect();

        }

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
