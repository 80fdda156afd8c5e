/*
 * Shows GraphicsService.Tiers in a TMP dropdown, labelled by each tier's ToString, and ties the
 * selection to the player's GraphicsTier setting. Init runs on both Start and OnEnable. It clears
 * listeners, rebuilds the options and selects the stored tier before hooking OnChange, so that
 * restoring the value raises no event.
 */
using SydaNex.GraphicsManagement;
using SydaNex.Settings;
using System;
using System.Linq;
using TMPro;
using UnityEngine;

namespace SydaNex.UI
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownGraphicsTier : MonoBehaviour
    {
        private TMP_Dropdown _dropdown;
        private System.Collections.Generic.List<string> _options;
        
        public static event Action<int> EventGraphicsTierChanged;        
        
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

        private void Init()
        {
            _dropdown.onValueChanged.RemoveAllListeners();

            var tier = SettingsManager.GetSettingsData(SettingsManager.Level.Player).GraphicsTier;

            // Prepare quality
            _dropdown.options.Clear();
            
            _dropdown.options.AddRange(GraphicsService.Tiers.Select(i 
                =>new TMP_Dropdown.OptionData(i.ToString())).ToList());
            _dropdown.value = tier;
            _dropdown.onValueChanged.AddListener(OnChange);
        }
        
        /// <summary>
        /// Stores the dropdown index itself as the tier and then raises EventGraphicsTierChanged
        /// with it, so the option order must match GraphicsService.Tiers.
        /// </summary>
        private void OnChange(int index)
        {
            SettingsManager.GetSettingsData(SettingsManager.Level.Player).GraphicsTier = index;

            EventGraphicsTierChanged?.Invoke(index);
        }

        void Update()
        {
        }
    }
}
