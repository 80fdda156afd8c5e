/*
 * Describes one world asset: its id, cluster, sort sequence, localized name, description and
 * topic, quests, fun facts, statistics story and published flag. It builds that world's
 * localization keys from a shared "WORLD_{id}" base, so all keys for one world share a prefix. The
 * text properties resolve their LocalizedString on each read.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using GameCreator.Runtime.Quests;
using SydaNex.Quiz;

namespace TordeLix.ScriptableObjects
{
    public class WorldDescriptor : ScriptableObject, IdProvider
    {
        [SerializeField] private long _id;
        [SerializeField] private long _cluster;
        [SerializeField] private double _seq;
        [SerializeField] private LocalizedString _name;
        /// <summary>
        /// Serialized but hidden in the Inspector, so it is set from code rather than by hand.
        /// </summary>
        [HideInInspector] public string ScenePath;
        [SerializeField] private LocalizedString _description;
        [SerializeField] private LocalizedString _topic;
        [SerializeField] private Quest[] _quests;
        [SerializeField] private long _playerId;
        [SerializeField] private StatisticsStoryDescriptor _statisticsStoryDescriptor;
        [SerializeField] private bool _published;
        [SerializeField] private FunFact[] _funFacts;
        
        public long Id => _id;
        public long Cluster => _cluster;
        public double Seq => _seq;
        /// <summary>
        /// Calls GetLocalizedString with no null check, so the field must be assigned on the asset.
        /// </summary>
        public string Name => _name.GetLocalizedString();
        /// <summary>
        /// Returns the reference itself, for callers that need it unresolved.
        /// </summary>
        public LocalizedString DescriptionLocalized => _description;
        public string Description => _description.GetLocalizedString();
        public LocalizedString TopicLocalized => _topic;
        public string Topic => _topic.GetLocalizedString();
        public Quest[] Quests => _quests;
        public StatisticsStoryDescriptor StatisticsStoryDescriptor => _statisticsStoryDescriptor;
        public bool Published => _published;
        public FunFact[] FunFacts => _funFacts;
        
        private const string WORLD = "WORLD";
        private const string NAME = "NAME";
        private const string DESCRIPTION = "DESCRIPTION";
        private const string JOURNAL = "JOURNAL";
        private const string POSITION = "POSITION";
        /// <summary>
        /// Public so other code can match the segment used in PositionKey.
        /// </summary>
        public const string CHARACTER = "CHARACTER";
        
        /// <summary>
        /// Every key below starts from this base. For id 5, the base is "WORLD_5".
        /// </summary>
        private string BaseKey()
        {
            return $"{WORLD}_{_id}";
        }
        /// <summary>
        /// For world 5, the results are "WORLD_5_NAME", "WORLD_5_DESCRIPTION" and
        /// "WORLD_5_JOURNAL".
        /// </summary>
        public string NameKey() { return BaseKey() + $"_{NAME}"; }
        public string DescriptionKey() { return BaseKey() + $"_{DESCRIPTION}"; }
        public string JournalKey() { return BaseKey() + $"_{JOURNAL}"; }

        /// <summary>
        /// The parameter is a separate id appended after the world's own id. For world 5 and id 12,
        /// the result is "WORLD_5_CHARACTER_POSITION_12".
        /// </summary>
        public string PositionKey(long id)
        {
            return $"{BaseKey()}_{CHARACTER}_{POSITION}_{id}";
        }


        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
