/*
 * Lists the graphics service's resolutions in a TMP dropdown and keeps the choice in step with the
 * player's settings. The setting holds an index into that list. Init selects that index before
 * attaching OnChange, which stores the new index and raises EventGraphicsResolutionChanged with
 * the matching Resolution when the index is valid.
 */
using SydaNex.GraphicsManagement;
using SydaNex.Settings;
using System;
using System.Linq;
using GameCreator.Runtime.Common;
using TMPro;
using UnityEngine;
using Resolution = UnityEngine.Resolution;

namespace SydaNex.UI
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownGraphicsResolution : MonoBehaviour
    {
        private TMP_Dropdown _dropdown;
        private System.Collections.Generic.List<string> _options;
        
        public static Action<Resolution> EventGraphicsResolutionChanged;        
        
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

            var resolution = SettingsManager.GetSettingsData(SettingsManager.Level.Player).GraphicsResolution;
            
            // Prepare quality
            _dropdown.options.Clear();
            
            // Each label is width x height @ refresh rate rounded to whole hertz; for example
            // 1920, 1080 and 59.94 give "1920x1080@60 Hz".
            _dropdown.options.AddRange(
                Singleton<GraphicsService>.Instance.Resolutions.Select(res
                    => new TMP_Dropdown.OptionData($"{res.width}x{res.height}@{System.Math.Round(res.refreshRateRatio.value,0)} Hz")).ToList());
            // Assigned before AddListener, so showing the stored index does not call OnChange.
            _dropdown.value = resolution;
            _dropdown.onValueChanged.AddListener(OnChange);
        }
        
        private void OnChange(int index)
        {
            // The index is saved even when IsValidResolution rejects it; only the event is
            // skipped.
            SettingsManager.GetSettingsData(SettingsManager.Level.Player).GraphicsResolution = index;

            if (Singleton<GraphicsService>.Instance.IsValidResolution(index))
            {
                EventGraphicsResolutionChanged?.Invoke(Singleton<GraphicsService>.Instance.Resolutions[index]);
            } 
        }
        
        void Update()
        {
        }
    }
}
