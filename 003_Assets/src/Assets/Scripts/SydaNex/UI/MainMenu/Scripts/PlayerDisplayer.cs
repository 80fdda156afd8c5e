/*
 * Shows the last player's name and progress text on a menu. Initialize reads the game manager's
 * LastCeprkanPlayer and formats its progress with ControllerSelectProfile.PrepareProgressText. It
 * runs on every enable and again after each save load. The after-load subscription is tracked in
 * _isSubscribed so Awake, OnEnable and OnDisable add and remove it exactly once.
 */
using TMPro;
using UnityEngine;

namespace SydaNex.UI
{
    public class PlayerDisplayer : MonoBehaviour
    {
        private MenuScreen _startingMenu;
    


        [SerializeField]
        private TextMeshProUGUI _player;


    
    
        [SerializeField]
        private TextMeshProUGUI _progress; // Text for player's progress



    
        /// <summary>
        /// This flag prevents a double subscription. Awake subscribes, so the first OnEnable skips
        /// it, and after OnDisable clears the flag the next OnEnable subscribes again.
        /// </summary>
        private bool _isSubscribed = false;
        private void Awake()
        {
            GameCreator.Runtime.Common.SaveLoadManager.Instance.EventAfterLoad += AfterLoad;
            _isSubscribed = true;
        }

        private void OnEnable()
        {
            Initialize();
            if (!_isSubscribed)
            {
                GameCreator.Runtime.Common.SaveLoadManager.Instance.EventAfterLoad += AfterLoad;
                _isSubscribed = true;
            }
        }

        private void OnDisable()
        {
            // Unsubscribes only if a save manager instance exists and the handler is currently
            // attached.
            if (GameCreator.Runtime.Common.SaveLoadManager.Instance != null && _isSubscribed)
            {
                GameCreator.Runtime.Common.SaveLoadManager.Instance.EventAfterLoad -= AfterLoad;
                _isSubscribed = false;

            }
        }

        /// <summary>
        /// Reloading a save can change the last player, so the texts are rebuilt.
        /// </summary>
        private void AfterLoad(int slot)
        {
            Initialize();   
        }

    
        private void Initialize()
        {
            PlayerDescriptor playerDescriptor = GameCreator.Runtime.Common.Singleton<SydaNex.Managers.GameManager>.Instance.GlobalData.LastCeprkanPlayer;

            // Without a last player, both the name and the progress texts keep their previous
            // contents.
            if (playerDescriptor == null)
            {
                Printer.Warning("Cannot find the last ceprkan player, I will not show the name");
                return;
            }
            _player.text = playerDescriptor.Name;
        
            
            // A null result from the formatter is shown as empty text below.
            string progressText = ControllerSelectProfile.PrepareProgressText(playerDescriptor);
        
            // Update text element
            _progress.text = (progressText ?? "");
        }
    
    
        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
