/*
 * Binds a dropdown of authored percentage labels such as "75%" to the one setting chosen by _type
 * and _level. Awake captures the labels as authored. Init runs on every enable: it turns the
 * stored fraction into a label and selects the matching option. A new selection parses its label
 * back to a fraction, saves it and raises EventSettingsPercentageChanged.
 */
using SydaNex.Settings;
using System;
using System.Linq;
using TMPro;
using UnityEngine;

namespace SydaNex.UI
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownControllerPercentage : MonoBehaviour
    {
        private TMP_Dropdown _dropdown;
        [SerializeField] private SettingsManager.SettingTypePercentage _type;
        [SerializeField] private SettingsManager.Level _level;
        
        /// <summary>
        /// Snapshot of the authored option texts, used to look up the stored value; later edits to
        /// the dropdown's options are not reflected here.
        /// </summary>
        private System.Collections.Generic.List<string> _options;
        
        private void Awake()
        {
            _dropdown = GetComponent<TMP_Dropdown>();
            _options = _dropdown.options.Select(data => data.text).ToList();
        }

        void Start()
        {
        }
        
        private void OnEnable()
        {
            // Start is empty, so this is the only place the dropdown is synced with the setting.
            Init();
        }
        
        private void OnDisable()
        {
        }

        private void Init()
        {
            _dropdown.onValueChanged.RemoveAllListeners();
            var percentage = SettingsManager.GetPercentage(_type, _level);
            var text = ConvertToText(percentage);
            // Needs an exact text match: 0.7 becomes "70%" and must meet an option spelled "70%".
            // With no match, the dropdown keeps its current value.
            var index = _options.IndexOf(text);

            if (index >= 0)
            {
                // Init value is OK
                _dropdown.value = index;
            }
            else
            {
                Printer.Info($"ERROR");
            }
            _dropdown.onValueChanged.AddListener(OnPercentageSelected);
        }
        
        public static event Action<SettingsManager.SettingTypePercentage, SettingsManager.Level, float> EventSettingsPercentageChanged;
        
        private void OnPercentageSelected(int index)
        {
            var value = ParsePercentage(index);
            
            SettingsManager.SetPercentage(_type, value, _level);

            EventSettingsPercentageChanged?.Invoke(_type, _level, value);
        }
        
        /// <summary>
        /// In double arithmetic 0.7 * 100 is 70.00000000000001; rounded it is 70, giving "70%".
        /// </summary>
        private string ConvertToText(double percentage)
        {
            // Rounding because of the floating point arithmetics
            return $"{Math.Round(percentage * 100)}%";
        }
        
        private float ParsePercentage(int index)
        {
            // For example "25%" becomes "25", is parsed with the current culture and is then
            // divided to 0.25.
            string text = _dropdown.options[index].text.Replace("%", "");
            float percentage = 0f;
            // On failure TryParse leaves 0, so the setting is saved as 0.
            if (!float.TryParse(text, out percentage))
            {
                Printer.Error("Dropdown percentage cannot convert text to float, please check, returning 0 as def value");
            }
            
            percentage /= 100f;
            return percentage;
        }
        
        void Update()
        {
        }
    }
}
