/*
 * Handles the delete-profile confirmation. Clicking confirm deletes the player through the profile
 * manager, then routes the menu by whether any profiles remain. With none left, it reads the game
 * manager's LastCeprkanPlayer and returns to the main screen. Otherwise it goes back to the
 * profiles list.
 */
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerDeleteProfile : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private Button _buttonConfirm;
        
   
        
        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
            // The profile manager instance is captured once in Awake and reused by every click.
            var profileManager = Singleton<ProfileManager>.Instance;
            _buttonConfirm?.onClick.AddListener(() =>
            {
                profileManager.DeletePlayer();
                // This is checked after the deletion. For example, deleting the only profile makes
                // the manager empty and takes this branch.
                if (profileManager.IsEmpty)
                {
                    //Woops, just made default player
                    var _ = 
                        GameCreator.Runtime.Common.Singleton<SydaNex.Managers.GameManager>.Instance.GlobalData.LastCeprkanPlayer;
                    
                    Printer.Info("Given we emptied, we made a default player just to have someone");  
                    // With no profiles to list, the main screen is opened instead, and null is
                    // passed as its opener.
                    _menuScreen.OpenOtherScreen(MenuScreen.MenuType.Main, false);
                    return;
                }
                // With false, the profiles screen is opened without naming this confirmation
                // screen as its opener.
                bool followNavigation = false;
                _menuScreen.OpenOtherScreen(MenuScreen.MenuType.Profiles, followNavigation);
                    
                    
            });
        }

        // Start is called before the first frame update
        private void Start()
        {
   
        }

        private void OnEnable()
        {
            
            
        }
        
   

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
