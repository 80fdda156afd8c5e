/*
 * Confirmation screen for resetting settings. Pressing Yes raises EventSettingsReset, resets the
 * player settings through SettingsManager, and navigates back.
 */
using SydaNex.Settings;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerSettingsReset : MonoBehaviour
    {
        [SerializeField]
        private Button _buttonYes;

        private MenuScreen _menuScreen;

        public static event Action EventSettingsReset;

        private void Start()
        {
            _menuScreen = GetComponent<MenuScreen>();
            _buttonYes?.onClick.AddListener(() => {
                // Subscribers are notified before ResetPlayerSettings runs. The back navigation
                // comes last.
                EventSettingsReset?.Invoke();
                SettingsManager.ResetPlayerSettings();
                _menuScreen.BackNavigation();
            });
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
