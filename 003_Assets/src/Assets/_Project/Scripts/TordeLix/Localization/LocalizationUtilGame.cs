using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace TordeLix.Editor.Util
{
    public static class LocalizationUtilGame
    {
        /// <summary>
        /// Puts the text under the key in the default string table of the project locale and returns the localized string of that entry
        /// </summary>
        public static LocalizedString CreateLocalizedString(string key, string text)
        {
            var database = LocalizationSettings.StringDatabase;
            StringTable table = database.GetTable(database.DefaultTable, LocalizationSettings.ProjectLocale);
            if (table == null)
            {
                Printer.Warning($"No default string table for the project locale, the key {key} is not stored");
            }
            else
            {
                table.AddEntry(key, text);
            }

            return new LocalizedString(database.DefaultTable, key);
        }
    }
}
