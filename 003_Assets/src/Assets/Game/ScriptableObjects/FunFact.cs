/*
 * Holds one fun fact: a numeric id plus localized title, text and topic. Import builds the
 * localized strings from raw text, giving title and text keys derived from the id, and the string
 * properties resolve them for the current locale.
 */
using TordeLix.Editor.Util;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TordeLix.ScriptableObjects {
    [CreateAssetMenu(fileName = "Fun fact", menuName = "SydaNex/Fun fact")]
    public class FunFact : ScriptableObject {
        private const string FUN_FACT = "FUN_FACT";
        [SerializeField] private long _id;
        [SerializeField] private LocalizedString _title;
        [SerializeField] private LocalizedString _text;
        [SerializeField] private LocalizedString _topic;

        public long Id => _id;

        /// <summary>
        /// Yields null instead of throwing when no localized string has been assigned.
        /// </summary>
        public string Title => _title?.GetLocalizedString();
        public LocalizedString TitleLocalized => _title;

        public LocalizedString TextLocalized => _text;
        public string Text => _text?.GetLocalizedString();

        public string Topic => _topic?.GetLocalizedString();

        public LocalizedString TopicLocalized => _topic;

        public void Import(long id, string title, string text, string topic) {
            _id = id;
            // For id 42 the key is "FUN_FACT_42_TITLE", and the text key below is
            // "FUN_FACT_42_TEXT".
            _title = LocalizationUtilGame.CreateLocalizedString(KeyTitle(id), title);
            _text = LocalizationUtilGame.CreateLocalizedString(KeyText(id), text);
            // The topic key comes from the topic text rather than the id, so facts with the same
            // topic text get the same key.
            _topic = LocalizationUtilGame.CreateLocalizedString(QuizDescriptor.TopicKey(topic), topic);
        }

        private static string KeyBase(long id) {
            return $"{FUN_FACT}_{id}";
        }

        /// <summary>
        /// Returns the shared prefix of the title and text keys, for example "FUN_FACT_42".
        /// </summary>
        public string Key() {
            return KeyBase(_id);
        }

        private static string KeyTitle(long id) {
            return KeyBase(id) + "_TITLE";
        }

        private static string KeyText(long id) {
            return KeyBase(id) + "_TEXT";
        }
    }
}
