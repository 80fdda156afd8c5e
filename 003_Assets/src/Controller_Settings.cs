/*
 * Settings hub screen. Start wires four buttons that open the reset, graphics, audio and language
 * screens through the MenuScreen. On every enable it shows the install ID from the global settings
 * data and the ID of the last player profile.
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
    public class ControllerSettings : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private GameObject _contentPanel;
        [SerializeField]
        private Button _buttonResetSettings;
        [SerializeField]
        private Button _buttonGraphicsSettings;
        [SerializeField]
        private Button _buttonAudioSettings;
        [SerializeField]
        private Button _buttonLanguageSettings;

        [SerializeField]
        private TextMeshProUGUI _installIDText;

        [SerializeField]
        private TextMeshProUGUI _localIDText;

        void Start()
        {
            // If the panel is missing, Start returns before caching _menuScreen or adding any
            // listener, so none of the four buttons does anything.
            if (_contentPanel == null)
            {
                Printer.Warning("No content panel. Please fix");
                return;
            }

            _menuScreen = GetComponent<MenuScreen>();
            // The second argument is passed as true for all four sub-screens, as on the other menu
            // screens.
            _buttonResetSettings?.onClick.AddListener(() => { _menuScreen.OpenOtherScreen(MenuScreen.MenuType.ResetSettings, true); });
            _buttonGraphicsSettings?.onClick.AddListener(() => { _menuScreen.OpenOtherScreen(MenuScreen.MenuType.GraphicsSettings, true); });
            _buttonAudioSettings?.onClick.AddListener(() => { _menuScreen.OpenOtherScreen(MenuScreen.MenuType.AudioSettings, true); });
            _buttonLanguageSettings?.onClick.AddListener(() => { _menuScreen.OpenOtherScreen(MenuScreen.MenuType.Language, true); });
        }

        private void OnEnable()
        {
            // This runs on every enable and does not depend on Start, so both IDs are shown even
            // when Start returned early.
            var globalData = Singleton<GameManager>.Instance.GlobalData;
            var installId = globalData.SettingsData.Id;
            var localId = globalData.LastCeprkanPlayer.ID;

            // SetText replaces the whole label each time, so repeated enables do not add to the
            // text.
            _installIDText.SetText($"Install ID: {installId}");
            _localIDText.SetText($"Local profile ID: {localId}");
        }
    }
}
