/*
 * Fills a TMP dropdown with the graphics quality levels and keeps it in step with the player's
 * stored setting. Init rebuilds the options and selects the stored level, and only then attaches
 * OnChange. OnChange writes the chosen index back to the settings and raises
 * EventQualityLevelChanged.
 */
using SydaNex.GraphicsManagement;
using SydaNex.Settings;
using System;
using System.Linq;
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using TordeLix.ScriptableObjects;
using TMPro;
using UnityEngine;

namespace SydaNex.UI
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownGraphicsQualityLevel : MonoBehaviour
    {
        private TMP_Dropdown _dropdown;
        private System.Collections.Generic.List<string> _options;
        
        public static Action<int> EventQualityLevelChanged;        
        
        private void Awake()
        {
            _dropdown = GetComponent<TMP_Dropdown>();
            _options = _dropdown.options.Select(data => data.text).ToList();
        }

        void Start()
        {
            Init();
        }
        
        private void OnEnable()
        {
            Init();
        }
        
        private void OnDisable()
        {
        }

        /// <summary>
        /// Runs from both OnEnable and Start on first activation; removing listeners first keeps
        /// exactly one OnChange attached.
        /// </summary>
        private void Init()
        {
            _dropdown.onValueChanged.RemoveAllListeners();

            var level = SettingsManager.GetSettingsData(SettingsManager.Level.Player).GraphicsQualityLevel;

            // Prepare quality
            _dropdown.options.Clear();
            
            // Labels come from the UI descriptor, and a default descriptor is built when none is
            // assigned.
            var uiDesc = GameManager.Instance.GameDescriptor.UIDescriptor;
            if (uiDesc == null)
            {
                uiDesc = new UIDescriptor(); // default
                Printer.Error("This should only happen in dev mode, careful!");
            }
            
            _dropdown.options.AddRange(
                GraphicsService.QualityLevels.Select(i
                => new TMP_Dropdown.OptionData(uiDesc.GraphicsQualityLabel(i))).ToList());
            // Set before the listener is attached, so loading the stored value neither saves it
            // again nor raises the event.
            _dropdown.value = level;
            _dropdown.onValueChanged.AddListener(OnChange);
        }
        
        private void OnChange(int index)
        {
            // The dropdown index is stored directly as the quality level, so the option order must
            // match GraphicsService.QualityLevels.
            SettingsManager.GetSettingsData(SettingsManager.Level.Player).GraphicsQualityLevel = index;

            EventQualityLevelChanged?.Invoke(index);
        }
        
        void Update()
        {
        }
    }
}
