/*
 * A dialogue node that also carries a numeric id, an emotion and a translation key, and renders
 * itself as text by looking that key up in the default localized string table.
 */
using GameCreator.Runtime.Dialogue;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace SydaNex.Dialogues
{
    public class NodeDRALETO : Node, IdProvider
    {
        [SerializeField] private long _id;
        [SerializeField] private EmotionType _emotion;
        [SerializeField] private string _translationKey;
        public EmotionType Emotion => _emotion;
        public string TranslationKey => _translationKey;

        public NodeDRALETO(long id, string name, EmotionType emotion, string translationKey) : base(name)
        {
            _id = id;
            _emotion = emotion;
            _translationKey = translationKey;
        }

        public long Id => _id;

        /// <summary>
        /// Looks the key up in the default string table and returns the entry's localized value. A
        /// null key or a key absent from the table falls back to the base node text, prefixed so
        /// the gap is visible.
        /// </summary>
        public override string ToString()
        {
            var currentTable = LocalizationSettings.StringDatabase.DefaultTable;
            var table = LocalizationSettings.StringDatabase.GetTable(currentTable);
            
            if (_translationKey == null)
            {
                return "No translation key: "+base.ToString();
            }

            var entry = table.GetEntry(_translationKey);
            if (entry == null)
            {
                return "No translation key in string table: "+base.ToString();
            }
            
            return entry.LocalizedValue;
        }
    }
}
