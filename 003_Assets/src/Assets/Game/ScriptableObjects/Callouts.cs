/*
 * Stores localized callout lines grouped by callout type and hands out a random line for a
 * requested type. The serialized list of CalloutList records is the source; GetRandomCallout
 * copies it into a lookup dictionary whenever that dictionary is null or empty, then picks from
 * the matching list. Import goes through Clear, which leaves the dictionary empty, so the next
 * lookup rebuilds it from the imported records.
 */
using System;
using System.Collections.Generic;
using Castle.Core.Internal;
using SydaNex.Util;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TordeLix.ScriptableObjects {
    [CreateAssetMenu(fileName = "Callouts", menuName = "SydaNex/Callouts")]
    public class Callouts : ScriptableObject {
        private Dictionary<CalloutType, List<LocalizedString>> _dict;

        [SerializeField]
        private List<CalloutList> _callouts;

        public LocalizedString GetRandomCallout(CalloutType calloutType) {
            // An empty dictionary also counts as unloaded, so an asset with no records rebuilds on
            // every call.
            if (_dict.IsNullOrEmpty()) LazyLoadingDictionary();
            // Returns null when the type has no record or its record has a null or empty list, so
            // callers must check for null.
            return _dict.TryGetValue(calloutType, out var list) && !list.IsNullOrEmpty()
                ? list.GetRandomElement()
                : null;
        }

        private void LazyLoadingDictionary() {
            _dict = new Dictionary<CalloutType, List<LocalizedString>>();
            // If two records share a type, the later one in the list overwrites the earlier.
            foreach (var callout in _callouts) _dict[callout.Callout] = callout.Entries;
        }

        public void Clear() {
            _dict = new Dictionary<CalloutType, List<LocalizedString>>();
            _callouts = new List<CalloutList>();
        }

        public void Import(Dictionary<CalloutType, List<LocalizedString>> newBank) {
            // Import replaces rather than merges: every earlier record is dropped first.
            Clear();
            foreach (var callout in newBank) {
                var calloutRecord = new CalloutList();
                calloutRecord.Callout = callout.Key;
                calloutRecord.Entries = callout.Value;
                _callouts.Add(calloutRecord);
            }
        }

        public enum CalloutType {
            WorldFinished,
            SomethingCompleted,
            StoryMode,
            FunFact,
            RevealPoi,
            SkillGrabed,
            SkillCrafted,
            SkillDestroyed,
            Unknown,
            TalkTask,
            SkillFunFacted,
            HeroHelp
        }

        [Serializable]
        public class CalloutList {
            public CalloutType Callout;
            public List<LocalizedString> Entries;
        }
    }
}
