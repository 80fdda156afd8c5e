/*
 * Announces, through two static events, when a typewriter text component appears or disappears,
 * together with the text's translation key, a priority and a cooldown. Awake resolves the key
 * once. It prefers the key of a LocalizeStringEvent on the same object, and otherwise derives a
 * key from the typewriter's full text through Key. OnEnable then reports the key and OnDisable
 * reports the removal. Since the events are static, every instance shares the same subscribers.
 */
using System;
using Castle.Core.Internal;
using Febucci.UI.Core;
using GameCreator.Runtime.Common;
using SydaNex.Audio;
using UnityEngine;
using UnityEngine.Localization.Components;

namespace TordeLix.Localization
{
    public class DRALETOTranslate : MonoBehaviour
    {
        public static Action<TypewriterCore, string, int, float> EventOnEnable;
        public static Action<TypewriterCore> EventOnDisable;
        public float Cooldown;
        public int Priority;
    
        private TypewriterCore _typewriter;
        private string _translationKey;

        private void Awake()
        {
            // The discarded read exists only to access the audio manager singleton before this
            // component raises any event.
            var _ = Singleton<AudioManagerDRALETO>.Instance;
            _typewriter = GetComponent<TypewriterCore>();
            if (TryGetComponent(out LocalizeStringEvent localizeStringEvent))
            {
                _translationKey = localizeStringEvent.StringReference.TableEntryReference.Key;
            }
            else
            {
                _translationKey = _typewriter != null ? Key(_typewriter.TextAnimator.textFull) : null;
            }
        }

        public void OnEnable()
        {
            // Nothing is reported when the object has no typewriter or no key could be made, such
            // as when the text is empty.
            if (_typewriter != null && _translationKey != null)
            {
                EventOnEnable?.Invoke(_typewriter, _translationKey, Priority, Cooldown);
            }
        }

        public void OnDisable()
        {
            // Fires whenever a typewriter exists, even when no key was found and no enable event
            // was sent.
            if (_typewriter != null)
            {
                EventOnDisable?.Invoke(_typewriter);
            }
        }

        void Start()
        {
        }

        /// <summary>
        /// Returns null for null or empty text. Otherwise the result is "UI_KEY_" followed by the
        /// cleaned text, so "Hello, world!" becomes "UI_KEY_Hello__world_".
        /// </summary>
        public static string Key(string text)
        {
            if (text.IsNullOrEmpty())
            {
                return null;
            }
            return $"UI_KEY_{RemoveNonAlphanumeric(text)}";
        }

        public static string RemoveNonAlphanumeric(string input, string replacement = "_")
        {
            if (string.IsNullOrEmpty(input))
            {
                return "AAA_EMPTY_ERROR_CHECK";
            }
            // The pattern keeps only ASCII letters and digits. Each other character, including
            // accented letters and spaces, becomes one replacement string.
            return System.Text.RegularExpressions.Regex.Replace(input, "[^a-zA-Z0-9]", replacement).Trim();;
        }
    }
}
