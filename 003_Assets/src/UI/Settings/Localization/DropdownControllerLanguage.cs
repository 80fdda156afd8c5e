/*
 * Lets the user pick a language from Unity Localization's available locales and stores it at the
 * configured settings level. PopulateLocales lists each locale by its native culture name and
 * quietly selects the one SettingsManager reports as current. OnLocaleSelected writes the chosen
 * locale back and broadcasts its code through EventLanguageChanged. Whenever the selected locale
 * changes, the list is rebuilt so that the names and the selection stay current.
 */
using SydaNex.Settings;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;
using System.Globalization;
using Newtonsoft.Json;

namespace SydaNex.UI
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownControllerLanguage : MonoBehaviour
    {
        private TMP_Dropdown _dropdown;

        /// <summary>
        /// The settings level is both read and written; Global also records the bare language code.
        /// </summary>
        [SerializeField] private SettingsManager.Level _level;
        
        private void Awake()
        {
            _dropdown = GetComponent<TMP_Dropdown>();
        }

        void Start()
        {
            // Options are filled once here; later refreshes come from the locale-changed handler.
            PopulateLocales();
        }

        private void OnEnable()
        {
            _dropdown.onValueChanged.AddListener(OnLocaleSelected);

            LocalizationSettings.SelectedLocaleChanged += OnSelectedLocaleChange;
        }

        private void OnDisable()
        {
            // Unsubscribe
            _dropdown.onValueChanged.RemoveAllListeners();
            
            LocalizationSettings.SelectedLocaleChanged -= OnSelectedLocaleChange;
        }
        
        
        private void OnSelectedLocaleChange(UnityEngine.Localization.Locale locale)
        {
            Printer.Info($"Changing myself to new language");

            // Since options are newly loaded, we need to re-trigger population
            PopulateLocales();
        }
        
        private void PopulateLocales()
        {
            // NOTE: We clear just in case, because we don't know if the dropdown is rebuilt
            _dropdown.ClearOptions();
            
            // NOTE: We want to reflect on the running asset table (scriptable serialized) not the global (i.e. standard, default, Assets/Localization) settings
            var locales = LocalizationSettings.AvailableLocales.Locales;
            
            foreach (var locale in locales)
            {
                // The CultureInfo constructor throws for a code .NET does not recognise, which
                // stops population at that locale.
                var cultureInfo = new CultureInfo(locale.Identifier.Code);
                _dropdown.options.Add(new TMP_Dropdown.OptionData(cultureInfo.NativeName));
            }

            var currentlySelectedLocale = SettingsManager.GetCurrentLanguageLocale(_level);
            var code = currentlySelectedLocale.Identifier.Code;
            var codes = locales.Select(locale => locale.Identifier.Code).ToList();
            // Option i matches Locales[i] because the options were added in the same order;
            // IndexOf gives -1 when the current locale is not listed.
            var index = codes.IndexOf(code);
            
            Printer.Info($"Code {code}, index: {index}");
            
            // SetValueWithoutNotify keeps this from calling OnLocaleSelected and writing the
            // setting back during population.
            if (index >= 0)
            {
                // Okay, found
                _dropdown.SetValueWithoutNotify(index);
            }
            else
            {
                Printer.Error($"Cannot initialize the language setting: {currentlySelectedLocale} ({code}) we had the following local codes available: " + string.Join(", " , codes));
            }
            
            // MAGIC WORKAROUND FIRST ELEMENT IS SELECTED BUT DOES NOT APPEAR AS SOME KIND OF UNITY BUG ???
            if (index == 0)
            {
                Printer.Info($"Because of some unknown bug, zero element is not refreshed, therefore I refresh:");
                _dropdown.RefreshShownValue();
            }
        }
        
        public static event Action<string> EventLanguageChanged;
        
        private void OnLocaleSelected(int index)
        {
            // Uses the same mapping as PopulateLocales, where option i is Locales[i].
            var selectedLocale = LocalizationSettings.AvailableLocales.Locales[index];
            SettingsManager.SetLanguageLocale(selectedLocale, _level);
            
            // At Global level the bare code, such as "fr" for a French locale, is also saved.
            if (_level == SettingsManager.Level.Global && selectedLocale != null)
            {
                SettingsManager.SetLanguageCode(selectedLocale.Identifier.Code, SettingsManager.Level.Global);
            }
            
            EventLanguageChanged?.Invoke(selectedLocale.Identifier.Code);
        }
        
        void Update()
        {
        }
    }
}
