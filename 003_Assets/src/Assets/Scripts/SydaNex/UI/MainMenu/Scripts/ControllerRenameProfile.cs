/*
 * Renames the current profile. OnEnable reads the game manager's LastCeprkanPlayer and initializes
 * the input field with the profile manager's name validator and that player's name. It then
 * listens for validation results to show or hide the confirm button. Confirming passes the
 * TMP_InputField text to RenamePlayer and opens the profiles screen, and OnDisable removes the
 * validation listener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerRenameProfile : MonoBehaviour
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
                
                // The new name is read from a TMP_InputField component on the same GameObject as
                // _inputField.
                GameCreator.Runtime.Common.Singleton<ProfileManager>.Instance.RenamePlayer(_inputField.GetComponent<TMPro.TMP_InputField>().text);
                bool followNavigation = false;
                
                // With false, the profiles screen is opened without naming this rename screen as
                // its opener.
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
            PlayerDescriptor playerDescriptor = GameCreator.Runtime.Common.Singleton<SydaNex.Managers.GameManager>.Instance.GlobalData
                .LastCeprkanPlayer;
            // With no last player there is nothing to rename, so the field is not initialized and
            // no validation listener is attached.
            if (playerDescriptor == null)
            {
                return;
            }
            // Unlike the create screen, the confirm button is not hidden first, so its visibility
            // follows the validation events that come after this call.
            _inputField.Initialize(ProfileManager.IsValidNewPlayerName, playerDescriptor.Name);
          
            _inputField.EventOnValidation += OnTextValidation;
        }

        private void OnTextValidation(bool success)
        {
            // Confirm stays visible only while the latest validation result is a success.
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
