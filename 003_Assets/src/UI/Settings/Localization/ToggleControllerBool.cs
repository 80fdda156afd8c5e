/*
 * Connects a UI Toggle to one boolean setting at a given level. Each time the component is
 * enabled, the toggle shows the stored value. A user change writes the value back and raises a
 * static event with the setting type, level and new value.
 */
using SydaNex.Settings;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleControllerBool : MonoBehaviour
    {
        private Toggle _toggle;
        [SerializeField] private SettingsManager.SettingTypeToggle _type;
        [SerializeField] private SettingsManager.Level _level;

        public static event Action<SettingsManager.SettingTypeToggle, SettingsManager.Level, bool> EventSettingsToggleChanged;

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
        }

        private void OnEnable()
        {
            Init();
        }

        private void OnDisable()
        {
            // The listener is removed while disabled, so changes made to the toggle meanwhile are
            // not stored.
            _toggle.onValueChanged.RemoveListener(OnToggleChanged);
        }

        private void Init()
        {
            // The listener is removed before isOn is set, so loading the stored value neither
            // writes it back nor raises the event, and it is never added twice.
            _toggle.onValueChanged.RemoveListener(OnToggleChanged);
            _toggle.isOn = SettingsManager.GetBool(_type, _level);
            _toggle.onValueChanged.AddListener(OnToggleChanged);
        }

        private void OnToggleChanged(bool value)
        {
            // The value is stored before the event fires, so handlers reading the setting already
            // get the new value.
            SettingsManager.SetBool(_type, _level, value);

            EventSettingsToggleChanged?.Invoke(_type, _level, value);
        }
    }
}
