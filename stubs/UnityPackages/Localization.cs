// Stand-in for Unity's Localization package: locales and string tables read from data files, LocalizationSettings, LocalizedString, LocalizeStringEvent.
//
// Data files, under Application.dataPath + "/Localization/":
//   Locales.json         {"project":"en","defaultTable":"Game","locales":[{"code":"en","name":"English"},{"code":"sl","name":"Slovenian"}]}
//                        project: the project locale (selected at start, and the fallback for keys a locale's table lacks);
//                        defaultTable: the string database's default table; locales: the available locales, in order.
//   <Table>/<code>.json  {"KEY":"text", ...}: the string table of that table collection for that locale (missing file: empty table).
// A LocalizedString inside an asset document: {"TableReference":"Game","TableEntryReference":"KEY"}
// (an empty or missing table reference means the default table).
// Files are read once per run (EngineHost.Reset starts over); AddEntry changes the table in memory only.
// A key found in neither the locale's table nor the project locale's reads "No translation found for 'KEY' in TABLE".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization
{
    /// <summary>
    /// Locale settings are read once into a single static instance on first use. String lookups go
    /// through the string database, which reads and caches one table per collection and locale code
    /// and falls back to the project locale. LocalizeStringEvent raises its text again whenever the
    /// selected locale changes.
    /// </summary>
    [Serializable]
    public struct LocaleIdentifier : IEquatable<LocaleIdentifier>
    {
        [SerializeField] private string m_Code;

        public LocaleIdentifier(string code)
        {
            m_Code = code;
        }

        public string Code => m_Code;

        // Null when .NET does not know the code.
        public CultureInfo CultureInfo
        {
            get
            {
                if (string.IsNullOrEmpty(m_Code))
                {
                    return null;
                }
                try
                {
                    return CultureInfo.GetCultureInfo(m_Code);
                }
                catch (CultureNotFoundException)
                {
                    return null;
                }
            }
        }

        public static implicit operator LocaleIdentifier(string code) => new LocaleIdentifier(code);

        public bool Equals(LocaleIdentifier other) => string.Equals(m_Code, other.m_Code, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => obj is LocaleIdentifier other && Equals(other);
        public override int GetHashCode() => (m_Code ?? "").ToLowerInvariant().GetHashCode();
        public static bool operator ==(LocaleIdentifier a, LocaleIdentifier b) => a.Equals(b);
        public static bool operator !=(LocaleIdentifier a, LocaleIdentifier b) => !a.Equals(b);
        public override string ToString() => m_Code;
    }

    public class Locale
    {
        internal Locale(string code, string name)
        {
            Identifier = new LocaleIdentifier(code);
            LocaleName = name ?? code;
        }

        public LocaleIdentifier Identifier { get; }

        public string LocaleName { get; }

        public override string ToString() => $"{LocaleName} ({Identifier.Code})";
    }

    [Serializable]
    public struct TableReference
    {
        [SerializeField] private string m_TableCollectionName;

        public string TableCollectionName => m_TableCollectionName;

        public static implicit operator TableReference(string tableCollectionName) => new TableReference { m_TableCollectionName = tableCollectionName };

        public override string ToString() => m_TableCollectionName;
    }

    [Serializable]
    public struct TableEntryReference
    {
        [SerializeField] private string m_Key;

        public string Key => m_Key;

        public static implicit operator TableEntryReference(string key) => new TableEntryReference { m_Key = key };

        public override string ToString() => m_Key;
    }

    // A table entry's text in the selected locale.
    [Serializable]
    public class LocalizedString
    {
        [SerializeField, JsonProperty("TableReference")] private string m_TableReference;
        [SerializeField, JsonProperty("TableEntryReference")] private string m_TableEntryReference;

        public LocalizedString()
        {
        }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            m_TableReference = tableReference.TableCollectionName;
            m_TableEntryReference = entryReference.Key;
        }

        public TableReference TableReference
        {
            get => m_TableReference;
            set => m_TableReference = value.TableCollectionName;
        }

        public TableEntryReference TableEntryReference
        {
            get => m_TableEntryReference;
            set => m_TableEntryReference = value.Key;
        }

        public string GetLocalizedString()
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference);
        }

        public override string ToString() => $"{m_TableReference}/{m_TableEntryReference}";
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry
    {
        internal StringTableEntry(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; set; }

        public string LocalizedValue => Value;
    }

    public class StringTable
    {
        private readonly Dictionary<string, StringTableEntry> _entries = new Dictionary<string, StringTableEntry>();

        internal StringTable(string tableCollectionName, LocaleIdentifier localeIdentifier)
        {
            TableCollectionName = tableCollectionName;
            LocaleIdentifier = localeIdentifier;
        }

        public string TableCollectionName { get; }

        public LocaleIdentifier LocaleIdentifier { get; }

        public StringTableEntry GetEntry(string key)
        {
            return key != null && _entries.TryGetValue(key, out StringTableEntry entry) ? entry : null;
        }

        // Adds the entry, or gives an existing one the new text.
        public StringTableEntry AddEntry(string key, string localized)
        {
            if (_entries.TryGetValue(key, out StringTableEntry entry))
            {
                entry.Value = localized;
                return entry;
            }
            entry = new StringTableEntry(key, localized);
            _entries[key] = entry;
            return entry;
        }
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        private readonly List<Locale> _locales = new List<Locale>();

        public List<Locale> Locales => _locales;

        public Locale GetLocale(LocaleIdentifier id)
        {
            return _locales.Find(locale => locale.Identifier == id);
        }
    }

    public class LocalizedStringDatabase
    {
        private readonly Dictionary<(string table, string code), StringTable> _tables = new Dictionary<(string, string), StringTable>();

        internal LocalizedStringDatabase(string defaultTable)
        {
            DefaultTable = defaultTable;
        }

        public TableReference DefaultTable { get; set; }

        /// <summary>
        /// Unlike Unity, this preloads nothing. The handle is complete as soon as it is made, and
        /// tables are read only when GetTable first asks for them.
        /// </summary>
        public AsyncOperationHandle PreloadOperation => LocalizationSettings.Done();

        // The table of that collection (the default table when empty) in that locale (the selected one when null).
        public StringTable GetTable(TableReference tableReference, Locale locale = null)
        {
            string name = string.IsNullOrEmpty(tableReference.TableCollectionName) ? DefaultTable.TableCollectionName : tableReference.TableCollectionName;
            locale ??= LocalizationSettings.SelectedLocale;
            if (name == null || locale == null)
            {
                return null;
            }
            string code = locale.Identifier.Code;
            if (!_tables.TryGetValue((name, code), out StringTable table))
            {
                table = new StringTable(name, locale.Identifier);
                string path = Path.Combine(LocalizationSettings.Folder, name, code + ".json");
                if (File.Exists(path))
                {
                    foreach (KeyValuePair<string, string> pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)))
                    {
                        table.AddEntry(pair.Key, pair.Value);
                    }
                }
                _tables[(name, code)] = table;
            }
            return table;
        }

        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale = null)
        {
            StringTable table = GetTable(tableReference, locale);
            StringTableEntry entry = table?.GetEntry(tableEntryReference.Key);
            if (entry == null && LocalizationSettings.ProjectLocale != null)
            {
                entry = GetTable(tableReference, LocalizationSettings.ProjectLocale)?.GetEntry(tableEntryReference.Key);
            }
            if (entry == null)
            {
                string name = string.IsNullOrEmpty(tableReference.TableCollectionName) ? DefaultTable.TableCollectionName : tableReference.TableCollectionName;
                return $"No translation found for '{tableEntryReference.Key}' in {name}";
            }
            return entry.LocalizedValue;
        }
    }

    public class LocalizedAssetDatabase
    {
        public AsyncOperationHandle PreloadOperation => LocalizationSettings.Done();
    }

    // The settings: read from Locales.json when first used.
    public class LocalizationSettings
    {
        private static LocalizationSettings _instance;

        private readonly LocalesProvider _availableLocales = new LocalesProvider();
        private LocalizedStringDatabase _stringDatabase;
        private readonly LocalizedAssetDatabase _assetDatabase = new LocalizedAssetDatabase();
        private Locale _projectLocale;
        private Locale _selectedLocale;

        public static event Action<Locale> SelectedLocaleChanged;

        internal static string Folder => Path.Combine(Application.dataPath ?? "", "Localization");

        private static LocalizationSettings Instance => _instance ??= Load();

        private static LocalizationSettings Load()
        {
            LocalizationSettings settings = new LocalizationSettings();
            string path = Path.Combine(Folder, "Locales.json");
            JObject data = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            if (!File.Exists(path))
            {
                Debug.LogWarning("Localization: no " + path);
            }
            foreach (JToken locale in data["locales"] ?? new JArray())
            {
                settings._availableLocales.Locales.Add(new Locale((string)locale["code"], (string)locale["name"]));
            }
            string project = (string)data["project"];
            settings._projectLocale = project != null ? settings._availableLocales.GetLocale(project) : null;
            settings._projectLocale ??= settings._availableLocales.Locales.Count > 0 ? settings._availableLocales.Locales[0] : null;
            settings._selectedLocale = settings._projectLocale;
            settings._stringDatabase = new LocalizedStringDatabase((string)data["defaultTable"]);
            return settings;
        }

        internal static AsyncOperationHandle Done()
        {
            return new AsyncOperationHandle(new StandInOperation<object>(() => Instance, true));
        }

        /// <summary>
        /// Each read makes a new operation that is already done, so WaitForCompletion and Completed
        /// never wait. In Unity, initialization can run over several frames.
        /// </summary>
        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation =>
            new AsyncOperationHandle<LocalizationSettings>(new StandInOperation<LocalizationSettings>(() => Instance, true));

        public static LocalesProvider AvailableLocales => Instance._availableLocales;

        public static LocalizedStringDatabase StringDatabase => Instance._stringDatabase;

        public static LocalizedAssetDatabase AssetDatabase => Instance._assetDatabase;

        public static Locale ProjectLocale => Instance._projectLocale;

        // Setting another locale raises SelectedLocaleChanged.
        public static Locale SelectedLocale
        {
            get => Instance._selectedLocale;
            set
            {
                LocalizationSettings settings = Instance;
                if (settings._selectedLocale == value)
                {
                    return;
                }
                settings._selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Localization.Components
{
    // Raises OnUpdateString with its string in the selected locale when enabled, when the locale changes and on RefreshString.
    public class LocalizeStringEvent : MonoBehaviour
    {
        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private UnityEvent<string> m_UpdateString = new UnityEvent<string>();

        public LocalizedString StringReference
        {
            get => m_StringReference;
            set
            {
                m_StringReference = value;
                RefreshString();
            }
        }

        public UnityEvent<string> OnUpdateString
        {
            get => m_UpdateString ??= new UnityEvent<string>();
            set => m_UpdateString = value;
        }

        public void RefreshString()
        {
            if (m_StringReference != null)
            {
                OnUpdateString.Invoke(m_StringReference.GetLocalizedString());
            }
        }

        protected virtual void OnEnable()
        {
            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
            RefreshString();
        }

        protected virtual void OnDisable()
        {
            LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
        }

        private void OnLocaleChanged(Locale locale)
        {
            RefreshString();
        }
    }
}
