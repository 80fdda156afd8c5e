/*
 * Keeps a serialized list of quests a sidekick can help with and mirrors it into a set for
 * lookups. Import only replaces the list; CanHelpWith and Quests see the change only after
 * Initialize copies the list into the set.
 */
using System.Collections.Generic;
using GameCreator.Runtime.Quests;
using UnityEngine;
using UnityEngine.Serialization;

namespace TordeLix.ScriptableObjects {
    [CreateAssetMenu(fileName = "Sidekick knowledge", menuName = "SydaNex/Sidekick knowledge")]
    public class SidekickKnowledge : ScriptableObject {
        [SerializeField] private List<Quest> m_Expertise = new();
        private HashSet<Quest> _expertiseSet = new();

        public HashSet<Quest> Quests {
            get => _expertiseSet;
            // The setter discards any value, so Quests returns the set that Initialize fills.
            private set {
            }
        }

        public void Initialize() {
            _expertiseSet.Clear();
            // Duplicate quests in the list collapse to one entry in the set.
            m_Expertise.ForEach(x => _expertiseSet.Add(x));
        }

        public void Import(List<Quest> newKnowledge) {
            m_Expertise.Clear();
            m_Expertise.AddRange(newKnowledge);
        }

        public bool CanHelpWith(Quest quest) {
            return _expertiseSet.Contains(quest);
        }
    }
}
