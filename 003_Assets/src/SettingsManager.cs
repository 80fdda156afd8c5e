/*
 * Gives static access to settings stored in two SettingsData objects: the Global one inside the
 * global save data, and the Player one belonging to the last player. Setters write straight into
 * that in-memory data, and enum switches map percentage and toggle settings onto fields. Language
 * lookup falls back from Player to Global, then to the locale whose English culture name equals
 * the system language, then to the selected or project locale. A separate pair of PlayerPrefs
 * helpers stores floats and strings by key.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using SydaNex.Save;
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using System.Linq;

namespace SydaNex.Settings
{
    public class SettingsManager
    {
        public static event Action EventOnResetPlayerSettings;

        /// <summary>
        /// Chooses which SettingsData the static methods read and write.
        /// </summary>
        public enum Level { Player, Global }

        public enum SettingTypePercentage
        {
            BackgroundMusicLevel,
            SoundEffectLevel,
            MenuNarrationLevel,
            CharacterVoiceLevel
        }

        public enum SettingTypeToggle
        {
            SidekickHelp,
            GraphicsOptimizer,
            CompliantWithToC,
            PostProcessing
        }

        public static void SetLanguageLocale(Locale locale, Level level)
        {
            // A null locale changes nothing; otherwise the code is stored first and then applied.
            if (locale == null)
            {
                Printer.Error("Locale is null, fix this!");
                return;
            }
            SetLanguageCode(locale.Identifier.Code, level);
            SetLocale(locale);
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it or catch its exceptions. The
        /// locale is only selected once localization initialization has finished.
        /// </summary>
        public static async void SetLocale(Locale locale)
        {
            await UnityEngine.Localization.Settings.LocalizationSettings.InitializationOperation.Task;
            LocalizationSettings.SelectedLocale = locale;
        }

        public static SettingsData GetSettingsData(Level level)
        {
            if (level == Level.Global)
            {
                return Singleton<GameManager>.Instance.GlobalData.SettingsData;
            }
            else if (level == Level.Player)
            {
                return Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.SettingsData;
            }
            // Reached only for a Level value outside the two members, such as a cast integer. The
            // returned object is not attached to any save, so writes to it are lost.
            Printer.Error("Should not happen!");
            return new SettingsData(Level.Global, PlayerDescriptor.GenerateShortUniqueString());
        }

        public static void SetLanguageCode(string languageCode, Level level)
        {
            GetSettingsData(level).Language = languageCode;
        }

        public static bool IsLanguageSet(Level level)
        {
            return GetSettingsData(level).IsLanguageSet;
        }

        /// <summary>
        /// it will check our global settings
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentLanguageCode(Level level)
        {
            var settingsData = GetSettingsData(level);

            // Example: with Player unset and Global set to "fr", the result is "fr"; with both
            // unset, the result is the default code. Recursion goes at most one level deep, since
            // the Global branch never recurses.
            if (settingsData.IsLanguageSet == false)
            {
                Printer.Info($"Language not set, let us resvole this {level}");

                // if global level do default
                if (level == Level.Global)
                {
                    return GetDefaultLanguageCode();
                }
                else
                {
                    return GetCurrentLanguageCode(Level.Global);
                }
            }

            Printer.Info($"Retuurning: {settingsData.Language}");
            return settingsData.Language;
        }

        public static string GetDefaultLanguageCode()
        {
            Printer.Info($"Will get default lan code");

            // Matching compares the enum name with CultureInfo.EnglishName. For example, English
            // matches a locale with code "en", but not a regional locale named "English (United
            // States)".
            var systemLanguage = Application.systemLanguage;
            // so there's this bug where in the LocalizationSettings, in Serbian it's SerboCroatian!! not like the enum actully says:
            // https://discussions.unity.com/t/systemlanguage-enum-in-unity-does-not-contain-croatian-latin-serbian-languages/933583
            if (systemLanguage.ToString().Contains("SerboCroatian"))
            {
                Printer.Info($"SerboCroatian detected, will fix it to Croatian");
            }

            var locales = LocalizationSettings.AvailableLocales.Locales;

            Printer.Info($"Finding the matching locale for system language: {systemLanguage.ToString()}");
            foreach (var locale in locales)
            {
                Printer.Info($"Current locale: {locale.Identifier.CultureInfo?.EnglishName}, code: {locale.Identifier.Code}");
                if (locale.Identifier.CultureInfo == null)
                {
                    // Locales without culture information cannot be compared, so they are skipped.
                    continue;
                }
                if (locale.Identifier.CultureInfo.EnglishName == systemLanguage.ToString())
                {
                    Printer.Info($"Found matching {locale.Identifier.CultureInfo?.EnglishName}, code: {locale.Identifier.Code}");
                    return locale.Identifier.Code;
                }
            }

            // With no match, fall back to the currently selected locale, then to the project
            // locale.
            var defaultLocale = LocalizationSettings.SelectedLocale;
            if (defaultLocale == null)
            {
                defaultLocale = LocalizationSettings.ProjectLocale;
            }

            Printer.Info($"Returning default locale {defaultLocale.Identifier.CultureInfo?.EnglishName}, code: {defaultLocale.Identifier.Code}");
            return defaultLocale.Identifier.Code;
        }

        public static Locale GetCurrentLanguageLocale(Level level)
        {
            var languageCode = GetCurrentLanguageCode(level);
            Printer.Info($"LANGUAGE CODE: {languageCode} {level}");
            // Resolves the code through GetCurrentLanguageCode, so Player falls back to Global and
            // then to the default.
            return LocalizationSettings.AvailableLocales.GetLocale(new LocaleIdentifier(languageCode));
        }

        public static void SetPercentage(SettingTypePercentage type, float value, Level level)
        {
            var data = GetSettingsData(level);
            // The value is stored as given, with no clamping. An enum value not listed below
            // leaves the data unchanged.
            var percentage = value;
            switch (type)
            {
                case SettingTypePercentage.BackgroundMusicLevel:
                    data.SoundBackgroundMusicLevel = percentage;
                    break;
                // MenuNarrationLevel is stored in SoundNarrationLevel, and GetPercentage uses the
                // same mapping.
                case SettingTypePercentage.MenuNarrationLevel:
                    data.SoundNarrationLevel = percentage;
                    break;
                case SettingTypePercentage.SoundEffectLevel:
                    data.SoundEffectsLevel = percentage;
                    break;
                case SettingTypePercentage.CharacterVoiceLevel:
                    data.SoundCharacterVoiceLevel = percentage;
                    break;
            }
        }



        /// <summary>
        /// The graphics setters always write the Player level, whatever level the caller is working
        /// with.
        /// </summary>
        public static void SetGraphicsTier(int tierIndex)
        {
            GetSettingsData(Level.Player).GraphicsTier = tierIndex;
        }

        public static void SetResolution(int resolutionIndex)
        {
            GetSettingsData(Level.Player).GraphicsResolution = resolutionIndex;
        }

        public static void SetQualityLevel(int qualityIndex)
        {
            GetSettingsData(Level.Player).GraphicsQualityLevel = qualityIndex;
        }

        private static float GetFloat(string key, float def)
        {
            // These helpers use PlayerPrefs keys, which are a store separate from SettingsData.
            return PlayerPrefs.GetFloat(key, def);
        }

        private static void SetFloat(string key, float value, bool persist = false)
        {
            PlayerPrefs.SetFloat(key, value);

            // Without persist, the value stays in PlayerPrefs until Unity writes it, normally on
            // quit; persist forces PlayerPrefs.Save now.
            if (persist)
            {
                PlayerPrefs.Save();
            }

            Printer.Info($"FLOAT SETTING SAVED: {key}:{value}, persist:{persist}");
        }

        private static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        private static void SetString(string key, string value, bool persist = false)
        {
            PlayerPrefs.SetString(key, value);

            if (persist)
            {
                PlayerPrefs.Save();
            }

            Printer.Info($"SETTINGS: Saved {key} to {value}");
        }

        public static void ResetGlobalSettings()
        {
            // Resets the Global data without raising any event, unlike ResetPlayerSettings.
            Singleton<GameManager>.Instance.GlobalData.ResetSettingsData();
        }

        public static void ResetPlayerSettings()
        {
            Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.ResetSettingsData();
            // Reading Instance creates the reset singleton, if needed, before the event is raised.
            _ = Singleton<ResetSettingsManager>.Instance;
            EventOnResetPlayerSettings?.Invoke();
        }

        public static double GetPercentage(SettingTypePercentage type, Level level)
        {
            var data = GetSettingsData(level);
            // The float field is widened to double, and an unlisted type returns 0.
            var value = 0f;
            switch (type)
            {
                case SettingTypePercentage.BackgroundMusicLevel:
                    value = data.SoundBackgroundMusicLevel;
                    break;
                case SettingTypePercentage.SoundEffectLevel:
                    value = data.SoundEffectsLevel;
                    break;
                case SettingTypePercentage.MenuNarrationLevel:
                    value = data.SoundNarrationLevel;
                    break;
                case SettingTypePercentage.CharacterVoiceLevel:
                    value = data.SoundCharacterVoiceLevel;
                    break;
            }

            return value;
        }

        internal static void SetBool(SettingTypeToggle type, Level level, bool value)
        {
            var data = GetSettingsData(level);
            switch (type)
            {
                case SettingTypeToggle.SidekickHelp:
                    data.SidekickHelp = value;
                    break;
                case SettingTypeToggle.GraphicsOptimizer:
                    data.GraphicsOptimizer = value;
                    break;
                case SettingTypeToggle.CompliantWithToC:
                    // CompliantWithToC maps to CompliantWithTOCFull, both here and in GetBool.
                    data.CompliantWithTOCFull = value;
                    break;
                case SettingTypeToggle.PostProcessing:
                    data.GraphicsPostProcessing = value;
                    break;
            }
        }

        internal static bool GetBool(SettingTypeToggle type, Level level)
        {
            var data = GetSettingsData(level);
            switch (type)
            {
                case SettingTypeToggle.SidekickHelp:
                    return data.SidekickHelp;
                case SettingTypeToggle.GraphicsOptimizer:
                    return data.GraphicsOptimizer == true;
                case SettingTypeToggle.CompliantWithToC:
                    return data.CompliantWithTOCFull;
                case SettingTypeToggle.PostProcessing:
                    return data.GraphicsPostProcessing == true;
            }

            // Reached only for a type outside the four members; it logs an error and reports
            // false.
            Printer.Error($"This should never happen! type: {type}, level:{level}");
            return false;
        }
    }
}
