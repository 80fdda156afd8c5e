/*
 * Counts story progress on this object's Traits and queues saves of the resulting world
 * percentage. Consume, journal and fun-fact events each add 1 to a counter attribute. Weighted
 * counters also add their weight to the world attribute, and InitMaxes sets the stat bases from
 * the descriptor, so the world total has a matching maximum. Quest completions, the first fun fact
 * after all quests are done, and story, cluster and essential-dialogue completions put Save onto
 * savePump. Update runs one queued save per frame, and only while the SaveLoadManager is not
 * loading, deleting or saving.
 */
using System;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.Stats;
using SydaNex.Funfact;
using SydaNex.Managers;
using SydaNex.Props;
using SydaNex.Save;
using SydaNex.Tasks;
using SydaNex.Util;
using UnityEngine;
using Attribute = GameCreator.Runtime.Stats.Attribute;

namespace SydaNex.Statistics
{
    /// <summary>
    /// Traits must be on the same GameObject because Awake fetches it with GetComponent and every
    /// counter and maximum lives in its runtime attributes and stats.
    /// </summary>
    [RequireComponent(typeof(Traits), typeof(GameCreator.Runtime.Common.Remember))]
    public class StatisticsStory : MonoBehaviour
    {
        /// <summary>
        /// Selects which attribute/stat pair the two getters return; Overall maps to the world pair
        /// rather than a counter.
        /// </summary>
        public enum Type
        {
            Quest = 0,
            Task = 1,
            FunFacts = 2,
            Smashed = 3,
            Crafted = 4,
            Collected = 5,
            Overall = 6
        }

        /// <summary>
        /// Raised after a journal task completes, only when that task is a BaseTask; the task
        /// counter is incremented before this check either way.
        /// </summary>
        public static event Action<Quest, BaseTask> EventOnTaskCompleted;

        /// <summary>
        /// FIFO of pending Save calls, appended by completion handlers and by Increment with
        /// shouldSave and drained one entry per frame in Update; repeated events are not merged, so
        /// three completions in one frame produce three saves on three later frames.
        /// </summary>
        private LinkedList<Action> savePump = new();

        private Traits _traits;
        [SerializeField] private Attribute _questAttribute;
        [SerializeField] private Attribute _taskAttribute;
        [SerializeField] private Attribute _funFactsAttribute;
        [SerializeField] private Attribute _smashedAttribute;
        [SerializeField] private Attribute _craftedAttribute;
        [SerializeField] private Attribute _collectedAttribute;
        [SerializeField] private Attribute _worldAttribute;
        [SerializeField] private Stat _questStat;
        [SerializeField] private Stat _taskStat;
        [SerializeField] private Stat _funFactsStat;
        [SerializeField] private Stat _smashedStat;
        [SerializeField] private Stat _collectedStat;
        [SerializeField] private Stat _craftedStat;
        [SerializeField] private Stat _worldStat;
        /// <summary>
        /// Weight each counter adds to the world attribute per increment; the world attribute is
        /// not a key, so incrementing it would add nothing further. The six attribute fields must
        /// be assigned and distinct, since the collection initializer in Awake uses Add, which
        /// throws on a null or repeated key.
        /// </summary>
        private Dictionary<Attribute, float> _storyAttributeMultipliers;
        private Journal _journal;

        [SerializeField] private StatisticsStoryDescriptor _descriptor;

        /// <summary>
        /// Only stores the descriptor; the stat bases change on the next InitMaxes, which OnEnable
        /// and OnLoad call.
        /// </summary>
        public void Initialize(StatisticsStoryDescriptor descriptor)
        {
            _descriptor = descriptor;
        }

        private void Awake()
        {
            // Fetched once; if no Journal is found, the quest and task subscriptions are skipped
            // and fun facts are never counted.
            _journal = ShortcutPlayer.Get<Journal>();
            _traits = GetComponent<Traits>();
            _storyAttributeMultipliers = new Dictionary<Attribute, float>
            {
                { _questAttribute, 10 },
                { _taskAttribute, 5 },
                { _smashedAttribute, 1 },
                { _collectedAttribute, 1 },
                { _craftedAttribute, 1 },
                { _funFactsAttribute, 5 }
            };
        }

        /// <summary>
        /// Call this to reinit the values when sidequests is changed or some initial values can wary too
        /// </summary>
        public void InitMaxes()
        {
            // Without a descriptor every stat keeps whatever base it already had.
            if (_descriptor != null)
            {
                _traits.RuntimeStats.Get(_questStat.ID).Base = _descriptor.Quests;
                _traits.RuntimeStats.Get(_taskStat.ID).Base = _descriptor.Tasks;
                _traits.RuntimeStats.Get(_funFactsStat.ID).Base = _descriptor.Facts;
                _traits.RuntimeStats.Get(_smashedStat.ID).Base = _descriptor.Smashed;
                _traits.RuntimeStats.Get(_collectedStat.ID).Base = _descriptor.Collected;
                _traits.RuntimeStats.Get(_craftedStat.ID).Base = _descriptor.Crafted;

                // Sums each weighted attribute's maximum times its weight, the most the world
                // attribute can gain through Increment. For example, maxima of 3 quests and 8
                // tasks with the rest at zero give 3*10 + 8*5 = 70 as the world stat base. The sum
                // is taken after the six bases above are written.
                double value = 0;
                foreach (var item in _storyAttributeMultipliers)
                {
                    var attribute = item.Key;
                    var multiplier = item.Value;
                    value += _traits.RuntimeAttributes.Get(attribute.ID).MaxValue * multiplier;
                }

                _traits.RuntimeStats.Get(_worldStat.ID).Base = value;
            }
        }

        /// <summary>
        /// Returns null before Awake has fetched Traits, and for any value outside the enum.
        /// </summary>
        public RuntimeAttributeData GetRuntimeAttributeData(Type type)
        {
            if (_traits == null)
            {
                return null;
            }

            return type switch
            {
                Type.Collected => _traits.RuntimeAttributes.Get(_collectedAttribute.ID),
                Type.Crafted => _traits.RuntimeAttributes.Get(_craftedAttribute.ID),
                Type.FunFacts => _traits.RuntimeAttributes.Get(_funFactsAttribute.ID),
                Type.Quest => _traits.RuntimeAttributes.Get(_questAttribute.ID),
                Type.Smashed => _traits.RuntimeAttributes.Get(_smashedAttribute.ID),
                Type.Task => _traits.RuntimeAttributes.Get(_taskAttribute.ID),
                Type.Overall => _traits.RuntimeAttributes.Get(_worldAttribute.ID),
                _ => null
            };
        }

        /// <summary>
        /// Unlike the attribute getter, this has no Traits check and expects Awake to have run.
        /// </summary>
        public RuntimeStatData GetRuntimeStatData(Type type)
        {
            return type switch
            {
                Type.Collected => _traits.RuntimeStats.Get(_collectedStat.ID),
                Type.Crafted => _traits.RuntimeStats.Get(_craftedStat.ID),
                Type.FunFacts => _traits.RuntimeStats.Get(_funFactsStat.ID),
                Type.Quest => _traits.RuntimeStats.Get(_questStat.ID),
                Type.Smashed => _traits.RuntimeStats.Get(_smashedStat.ID),
                Type.Task => _traits.RuntimeStats.Get(_taskStat.ID),
                Type.Overall => _traits.RuntimeStats.Get(_worldStat.ID),
                _ => null
            };
        }

        private void OnEnable()
        {
            // Singleton instances are dereferenced directly here, so the save manager and prop
            // pump must exist whenever this component is enabled.
            Singleton<SaveLoadManager>.Instance.EventAfterLoad += OnLoad;

            FunFactProp.EventAnyFunFactFirstTimeConsumed += OnFunFactFirstTimeConsumed;

            Singleton<PropConsumePump>.Instance.EventOnCollectableConsumed += OnCollectableConsumed;
            Singleton<PropConsumePump>.Instance.EventOnCraftableConsumed += OnCraftableConsumed;
            Singleton<PropConsumePump>.Instance.EventOnDestroyableConsumed += OnDestroyableConsumed;


            DialogueManager.EventOnAnyEssentialDialogueManagerCompleted += OnEssentialDialogueManagerCompleted;
            ClusterManager.EventOnAnyClusterManagerCompleted += OnClusterManagerCompleted;
            StoryDirector.EventOnStoryDirectorCompleted += OnStoryDirectorCompleted;

            if (_journal != null)
            {
                _journal.EventQuestComplete += OnQuestCompleted;
                _journal.EventTaskComplete += OnTaskCompleted;
                _journal.EventQuestActivate += OnQuestStarted;
            }

            // Recomputed on every enable so the maxima follow the current descriptor.
            InitMaxes();
        }

        private void OnDisable()
        {
            // The singletons may already be destroyed during teardown, so each is checked before
            // unsubscribing.
            if (Singleton<SaveLoadManager>.Instance != null)
            {
                Singleton<SaveLoadManager>.Instance.EventAfterLoad -= OnLoad;
            }

            FunFactProp.EventAnyFunFactFirstTimeConsumed -= OnFunFactFirstTimeConsumed;

            if (Singleton<PropConsumePump>.Instance != null)
            {
                Singleton<PropConsumePump>.Instance.EventOnCollectableConsumed -= OnCollectableConsumed;
                Singleton<PropConsumePump>.Instance.EventOnCraftableConsumed -= OnCraftableConsumed;
                Singleton<PropConsumePump>.Instance.EventOnDestroyableConsumed -= OnDestroyableConsumed;
            }

            DialogueManager.EventOnAnyEssentialDialogueManagerCompleted -= OnEssentialDialogueManagerCompleted;
            ClusterManager.EventOnAnyClusterManagerCompleted -= OnClusterManagerCompleted;
            StoryDirector.EventOnStoryDirectorCompleted -= OnStoryDirectorCompleted;


            if (_journal != null)
            {
                _journal.EventQuestComplete -= OnQuestCompleted;
                _journal.EventTaskComplete -= OnTaskCompleted;
                _journal.EventQuestActivate -= OnQuestStarted;
            }
        }

        private void OnLoad(int slot)
        {
            // Loading can replace attribute and stat values, so the maxima are rebuilt afterwards.
            InitMaxes();
        }

        /// <summary>
        /// Runs from the savePump in Update. It publishes the world completion ratio for the
        /// current descriptor into the last player's statistics and then writes that player's slot.
        /// </summary>
        private async void Save()
        {
            var currentPlayer = Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer;
            if (currentPlayer == null)
            {
                Printer.Error("Trying to save a progress for non existent last ceprkan player, review.");
                return;
            }

            Printer.Info($"Saving progress at {currentPlayer.SaveSlot}, player: {currentPlayer.Name}");
            // -1 marks progress recorded without a descriptor.
            var storyId = _descriptor == null ? -1 : _descriptor.Id;

            var value = _traits.RuntimeAttributes.Get(_worldAttribute.ID).Value;
            var maxValue = _traits.RuntimeAttributes.Get(_worldAttribute.ID).MaxValue;
            // A ratio from 0 to 1, for example value 35 over max 70 gives 0.5; a zero maximum
            // yields 0 instead of dividing.
            var percentage = maxValue == 0 ? 0 : value / maxValue;
            currentPlayer.StatisticsData.PublishWorldProgress(storyId, (float)percentage);
            // While the save manager reports IsSaving, the gate in Update holds back the next
            // queued save.
            await Singleton<SaveLoadManager>.Instance.Save(currentPlayer.SaveSlot);
        }

        private void OnDestroyableConsumed()
        {
            Increment(_smashedAttribute);
        }

        private void OnCraftableConsumed()
        {
            Increment(_craftedAttribute);
        }

        private void OnCollectableConsumed()
        {
            Increment(_collectedAttribute);
        }

        private void OnQuestCompleted(Quest quest)
        {
            var fxs = Singleton<GameManager>.Instance.GameDescriptor?.AudioDescriptor.FXQuestCompleted;
            Singleton<Audio.AudioManagerDRALETO>.Instance.PlayBackgroundMusicOneShot(fxs);

            // Quest completion is the only consume or journal event that always queues a save.
            Increment(_questAttribute, true);
        }

        private void OnQuestStarted(Quest quest)
        {
            var fxs = Singleton<GameManager>.Instance.GameDescriptor?.AudioDescriptor.FXQuestStarted;
            Singleton<Audio.AudioManagerDRALETO>.Instance.PlayBackgroundMusicOneShot(fxs);
        }

        private void OnTaskCompleted(Quest quest, int taskId)
        {
            var fxs = Singleton<GameManager>.Instance.GameDescriptor?.AudioDescriptor.FXTaskCompleted;
            Singleton<Audio.AudioManagerDRALETO>.Instance.PlayBackgroundMusicOneShot(fxs);
            Increment(_taskAttribute);
            var task = quest.GetTask(taskId);
            // Only BaseTask instances can be passed to EventOnTaskCompleted; any other task type
            // is logged and the event is skipped.
            if (task is not BaseTask)
            {
                Printer.Error($"Super strange, the task is not BaseTask, check:{task}");
                return;
            }

            EventOnTaskCompleted?.Invoke(quest, task as BaseTask);
        }

        private void OnStoryDirectorCompleted(StoryDirector director, WorldManager worldManager, bool firstTime)
        {
            // Replays of an already finished story director do not queue another save.
            if (!firstTime) return;
            savePump.AddLast(Save);
        }

        private void OnClusterManagerCompleted(ClusterManager manager)
        {
            savePump.AddLast(Save);
        }

        private void OnEssentialDialogueManagerCompleted(DialogueManager manager)
        {
            savePump.AddLast(Save);
        }

        private void OnFunFactFirstTimeConsumed(FunFactProp prop)
        {
            if (_journal == null) return;
            // A journal with no entries leaves allCompleted true, so the fun fact also queues a
            // save.
            var entries = _journal.QuestEntries.Values;
            var allCompleted = true;
            foreach (var entry in entries)
            {
                if (entry.State != State.Completed)
                {
                    allCompleted = false;
                    break;
                }
            }

            // Fun facts found once every quest is completed trigger a save; earlier ones only
            // count.
            Increment(_funFactsAttribute, allCompleted);
        }

        /// <summary>
        /// Resolves the runtime counter, applies the increment, and optionally appends one Save to
        /// the pump.
        /// </summary>
        private void Increment(Attribute attribute, bool shouldSave = false)
        {
            var att = _traits.RuntimeAttributes.Get(attribute.ID);
            Increment(attribute, att);
            if (shouldSave)
            {
                savePump.AddLast(Save);
            }
        }

        /// <summary>
        /// Adds the counter's weight to the world attribute first, then adds 1 to the counter
        /// itself. For example, one quest increment adds 10 to world and 1 to quest, while a
        /// smashed prop adds 1 to each. An attribute without a weight only changes itself.
        /// </summary>
        private double Increment(Attribute attribute, RuntimeAttributeData att)
        {
            if (_storyAttributeMultipliers.ContainsKey(attribute))
            {
                var multiplier = _storyAttributeMultipliers[attribute];
                _traits.RuntimeAttributes.Get(_worldAttribute.ID).Value += multiplier;
            }

            var currentValue = att.Value + 1;
            att.Value = currentValue;

            return currentValue;
        }

        private void Start()
        {
        }

        /// <summary>
        /// Assumes SaveLoadManager exists; a save is started only when the manager is idle in all
        /// three respects.
        /// </summary>
        private void Update()
        {
            var saveLoadManager = Singleton<SaveLoadManager>.Instance;
            var readSafety = !saveLoadManager.IsLoading && !saveLoadManager.IsDeleting && !saveLoadManager.IsSaving;
            if (savePump.Count > 0 && readSafety)
            {
                Printer.Info("Save in queue: " + savePump.Count);
                // Removes the entry before invoking it, so the save that runs is never called
                // again from the queue.
                var save = savePump.First;
                savePump.RemoveFirst();
                save.Value();
            }
        }
    }
}
