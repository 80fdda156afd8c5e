/*
 * Drives the new-profile screen. When the screen is enabled, it hooks the input field up to the
 * profile manager's name check and hides the confirm button until the typed name validates. On
 * confirm, it creates the player and moves to the profiles screen. Awake wires the click handler
 * once, and OnEnable and OnDisable pair up the validation subscription.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerCreateNewProfile : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private InputField _inputField;
        [SerializeField]
        private Button _buttonConfirm;
        
        
   
        
        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
            _buttonConfirm?.onClick.AddListener(() =>
            {
                
                // The name is read from a TMP_InputField component on the same GameObject as
                // _inputField.
                GameCreator.Runtime.Common.Singleton<ProfileManager>.Instance.CreatePlayer(_inputField.GetComponent<TMPro.TMP_InputField>().text);
                bool followNavigation = false;
                
                // The profiles screen is closed and then reopened. OpenOtherScreen passes null as
                // the opener rather than this screen.
                _menuScreen.CloseOtherScreen(MenuScreen.MenuType.Profiles);
                _menuScreen.OpenOtherScreen(
                    MenuScreen.MenuType.Profiles, followNavigation);
            });

            
        }

        // Start is called before the first frame update
        private void Start()
        {
   
        }

        private void OnEnable()
        {
            if (_inputField == null || _buttonConfirm == null)
            {
                Printer.Warning("Fields not initialized, fix it");
                return;
            }
            _inputField.Initialize(ProfileManager.IsValidNewPlayerName);
            // The button starts hidden on each enable, and OnTextValidation shows it only after
            // the field reports a valid name.
            _buttonConfirm.gameObject.SetActive(false);
            // OnDisable removes this handler, so it is attached once per time the screen is shown.
            _inputField.EventOnValidation += OnTextValidation;
        }

        private void OnTextValidation(bool success)
        {
            _buttonConfirm.gameObject.SetActive(success);
        }

        private void OnDisable()
        {
            _inputField.EventOnValidation -= OnTextValidation;

        }

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
