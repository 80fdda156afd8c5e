/*
 * Runs a sidekick character that follows the player and helps with one quest at a time. Awake
 * creates its collections, then the player's journal and the static events from props, fun-fact
 * props, points of interest, tips and dialogues fill them. A help request tries three things in
 * turn: speak a queued tip, reveal task points of interest, or act on the earliest tracked task by
 * walking to a prop or triggering a dialogue. Quest tips also start a countdown, and Update speaks
 * the tip on its own when it runs out. Each help action is reported through EventSidekickHelp,
 * with its kind and an id or a type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Core.Internal;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.VisualScripting;
using SydaNex;
using SydaNex.Funfact;
using SydaNex.POI;
using SydaNex.Props;
using SydaNex.Tasks;
using SydaNex.Util;
using TordeLix.ScriptableObjects;
using TordeLix.Tasks;
using UnityEngine;
using UnityEngine.Assertions;

namespace TordeLix.Characters
{
    public class CharacterSidekick : BaseCharacter
    {
        /// <summary>
        /// Kinds of help reported through EventSidekickHelp: tip talk, POI reveal, fun-fact visit,
        /// talk task, prop task and an upcoming essential dialogue.
        /// </summary>
        public enum SidekickHelpType
        {
            Description,
            TaskRevealPOI,
            GreenSecretPractical,
            TalkTaskPractical,
            PropTaskPractical,
            AutoEssentialDialogueManager,
        };

        /// <summary>
        /// Decides through CanHelpWith which quests are adopted; when null, OnQuestActivate never
        /// adopts any quest.
        /// </summary>
        [SerializeField]
        private SidekickKnowledge m_Knowledge;
        
		/// <summary>
		/// Taken from the player once; while it is null nothing is subscribed, so the sidekick
		/// receives no events.
		/// </summary>
		Journal _journal;
		/// <summary>
		/// The single quest being helped with; null means none, and a new quest is adopted only
		/// then.
		/// </summary>
		Quest _quest;
		/// <summary>
		/// Used together with _taskList and kept in step by Add and Remove: the set rejects
		/// duplicates, and the list keeps activation order so that HeroHelp acts on the earliest
		/// task.
		/// </summary>
		HashSet<BaseTask> _taskSet;
		List<BaseTask> _taskList;
		/// <summary>
		/// Fun-fact props that have been configured and not yet consumed.
		/// </summary>
		HashSet<FunFactProp> _funFactProps;
		/// <summary>
		/// Props grouped by their PropTask's IdOriginal; a group is dropped once it empties.
		/// </summary>
		Dictionary<long, HashSet<Prop>> _propDict;
        /// <summary>
        /// POI managers grouped by type; UNKNOWN is never stored.
        /// </summary>
        Dictionary<POIManager.POIType, HashSet<POIManager>> _poiManagerDict;
        private PriorityQueue<SidekickTip> tipPump = new PriorityQueue<SidekickTip>();

        /// <summary>
        /// Follow radii passed to StartFollowingTarget.
        /// </summary>
        private const float MIN_RADIUS = 3f;
        private const float MAX_RADIUS = 4f;

        /// <summary>
        /// Seconds left before a tip is spoken automatically; zero or below means nothing is
        /// pending.
        /// </summary>
        private float autoTalkCountdown = 0f;
        float QUEST_TALK_WAIT = 3f;

        /// <summary>
        /// Sets identity through the base class and then stores the knowledge, which Start
        /// initializes later, so this has to run before Start.
        /// </summary>
        public void Import(long id, long idOriginal, Actor actor, Callouts callouts, SidekickKnowledge knowledge)
        {
            InitializeBase(id, idOriginal, actor, callouts);
            m_Knowledge = knowledge;
        }

        /// <summary>
        /// Initializes knowledge, subscribes again through InitJournal and starts following. The
        /// repeat subscription is harmless because Subscribe removes its handlers first.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Printer.Info($"Starting sidekick {name}");
            if (m_Knowledge == null)
            {
                Printer.Warning($"Sidekick {name} does not have any knowledge, please check.");
            }
            else
            {
                m_Knowledge.Initialize();  
            }

            InitJournal();
            Printer.Info("INSTANCIRAM KOLEKCIJU FUN FACT PROPSA");
            FollowPlayer();
        }

        void FollowPlayer()
        {
            FollowPlayerImpl();
        }

        /// <summary>
        /// Unity's overloaded == makes `this == null` true once the object is destroyed, so late
        /// callbacks stop here.
        /// </summary>
        private void FollowPlayerImpl()
        {
            var player = ShortcutPlayer.Instance;
            if (player == null || Character == null || this == null)
            {
                return;
            }
            // Stopping first replaces any earlier follow target or leftover marker movement.
            Character?.Motion?.StopFollowingTarget();
            Character?.Motion?.StartFollowingTarget(player.transform, MIN_RADIUS, MAX_RADIUS);
        }

        /// <summary>
        /// The collections are created here because OnEnable runs after Awake and subscribes
        /// handlers that write into them.
        /// </summary>
        private void Awake()
        {
            _quest = null;
            _taskSet = new HashSet<BaseTask>();
            _taskList = new List<BaseTask>();
            _propDict = new Dictionary<long, HashSet<Prop>>();
            _funFactProps = new HashSet<FunFactProp>();
            _poiManagerDict = new Dictionary<POIManager.POIType, HashSet<POIManager>>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            InitJournal();
        }

        /// <summary>
        /// Detaches from the static events so that they no longer reach a disabled or destroyed
        /// sidekick.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            Unsubscribe();
        }

        private void InitJournal()
        {
            // The journal is fetched only while none is cached, and ShortcutPlayer.Instance is
            // dereferenced without a null check.
            _journal = _journal == null ? ShortcutPlayer.Instance.GetComponent<Journal>() : _journal;
            if (_journal == null)
            {
                Printer.Warning(gameObject, "Cannot find player journal, will not be able to help!");
                return;
            }
            Subscribe();
        }

        private void Subscribe()
        {
            if (_journal == null)
            {
                return;
            }
            // Removing first keeps repeated calls from OnEnable and Start from attaching the same
            // handler twice.
            Unsubscribe();
            _journal.EventQuestActivate += OnQuestActivate;
            _journal.EventQuestComplete += OnQuestComplete;
            _journal.EventTaskActivate += OnTaskActivate;
            _journal.EventTaskComplete += OnTaskComplete;
            // These are static events, so this sidekick hears about every prop, tip, dialogue and
            // fun-fact prop in the scene.
            Prop.EventAnyPropConfigured += OnAnyPropConfigured;
            Prop.EventAnyPropDestroyed += OnAnyPropDestroyed;
            SidekickTip.EventOnAnySidekickTip += OnAnySidekickTip;
            SidekickTip.EventOnAnySidekickTipFinished += OnAnySidekickTipFinished;
            DialogueManager.EventDialogueOnFinish += OnAnyDialogueFinish;
            FunFactProp.EventAnyFunFactConfigured += OnAnyFunFactConfigured;
            FunFactProp.EventAnyFunFactConsumed += OnAnyFunFactConsumed;

            POIManager.EventOnPOIAvailable += OnPOIAvailable;
        }

        private void OnPOIDisabled(POIManager manager)
        {
        }

        /// <summary>
        /// Records a manager under its type; the HashSet ignores a manager that is already stored.
        /// </summary>
        private void OnPOIAvailable(POIManager manager)
        {
            var type = manager.Type;
            if (type == POIManager.POIType.UNKNOWN)
            {
                return;
            }
            if (!_poiManagerDict.ContainsKey(type))
            {
                _poiManagerDict.Add(type, new HashSet<POIManager>());
            }
            _poiManagerDict[type].Add(manager);

        }

        /// <summary>
        /// Helping can move the sidekick to a marker, so following resumes after any dialogue ends.
        /// </summary>
        private void OnAnyDialogueFinish(DialogueManager manager)
        {
            if (this != null)
            { //Can be destroyed
                FollowPlayer();
            }
        }

        /// <summary>
        /// Subscribe attaches handlers only when a journal exists, so returning early here keeps
        /// attach and detach paired.
        /// </summary>
        private void Unsubscribe()
        {
            if (_journal == null)
            {
                return;
            }
            _journal.EventQuestActivate -= OnQuestActivate;
            _journal.EventQuestComplete -= OnQuestComplete;
            _journal.EventTaskActivate -= OnTaskActivate;
            _journal.EventTaskComplete -= OnTaskComplete;
            Prop.EventAnyPropConfigured -= OnAnyPropConfigured;
            Prop.EventAnyPropDestroyed -= OnAnyPropDestroyed;
            SidekickTip.EventOnAnySidekickTip -= OnAnySidekickTip;
            SidekickTip.EventOnAnySidekickTipFinished -= OnAnySidekickTipFinished;
            DialogueManager.EventDialogueOnFinish -= OnAnyDialogueFinish;
            FunFactProp.EventAnyFunFactConfigured -= OnAnyFunFactConfigured;
            FunFactProp.EventAnyFunFactConsumed -= OnAnyFunFactConsumed;

            POIManager.EventOnPOIAvailable -= OnPOIAvailable;
        }

        private void OnAnyFunFactConsumed(FunFactProp prop)
        {
            _funFactProps.Remove(prop);
        }

        private void OnAnyFunFactConfigured(FunFactProp prop)
        {
            _funFactProps.Add(prop);
        }

        /// <summary>
        /// Quest tips get priority 1 and task tips 2; any other type keeps float.MaxValue. A quest
        /// tip also sets the auto-talk delay to 3 seconds, even when that tip is already queued and
        /// is not enqueued again.
        /// </summary>
        private void OnAnySidekickTip(SidekickTip tip)
        {
            var priority = float.MaxValue; 
            switch (tip.Type)
            {
                case SidekickTip.TipType.QUEST: 
                    priority = 1f;
                    autoTalkCountdown = QUEST_TALK_WAIT;
                    break;
                case SidekickTip.TipType.TASK:
                    priority = 2f;
                    break;
            }
            Printer.Info($"Adding tip: {tip}");
            if (!tipPump.Contains(tip))
            {
                tipPump.Enqueue(tip, priority);
            }


        }

        /// <summary>
        /// Fires when a tip's task completes or its quest is untracked, so stale tips are removed
        /// from the queue.
        /// </summary>
        private void OnAnySidekickTipFinished(SidekickTip tip)
        {
            if (tipPump.Contains(tip))
            {
                Printer.Info($"Removing tip: {tip.gameObject.name}");
                tipPump.Remove(tip);
            }
        }

        /// <summary>
        /// Dropping the emptied group means HelpTask finds no entry for the task rather than an
        /// empty set.
        /// </summary>
        private void OnAnyPropDestroyed(Prop prop)
        {
            HashSet<Prop> set;
            if (_propDict.TryGetValue(prop.PropTask.IdOriginal, out set))
            {
                set.Remove(prop);
                if (set.IsNullOrEmpty())
                {
                    _propDict.Remove(prop.PropTask.IdOriginal);
                }
            }
        }

        /// <summary>
        /// The first prop configured for a task creates that task's group.
        /// </summary>
        private void OnAnyPropConfigured(Prop prop)
        {
            var propTask = prop.PropTask;
            HashSet<Prop> hashSet = _propDict.GetValueOrDefault(propTask.IdOriginal);
            if (hashSet == null)
            {
                hashSet = new HashSet<Prop>();
                _propDict.Add(propTask.IdOriginal, hashSet);
            }
            hashSet.Add(prop);
        }

        /// <summary>
        /// Only the first quest the knowledge can help with is adopted, and it stays adopted until
        /// it completes.
        /// </summary>
        private void OnQuestActivate(Quest quest)
        {
            if (m_Knowledge != null && m_Knowledge.CanHelpWith(quest) && !HasActiveQuest())
            {
                _quest = quest;
                Printer.Info(gameObject, $"I will be able to help with the quest {quest.name}");
            }
        }

        private void OnQuestComplete(Quest quest)
        {
            if (quest == _quest)
            {
                _quest = null;
                Printer.Info(gameObject, "TODO: some nice words from the sidekick on quest complete");
            }
        }

        /// <summary>
        /// Activating a task also tries to adopt its quest. For example, with no quest adopted,
        /// task 2 of quest Q activates; Q is adopted if the knowledge allows, and then the task is
        /// tracked.
        /// </summary>
        private void OnTaskActivate(Quest quest, int taskID)
        {
            if (!HasActiveQuest())
            {
                OnQuestActivate(quest);
            }
            if (!IsMyQuest(quest))
            { 
                return;
            }
            if (quest.GetTaskType(taskID) == TaskType.Unknown)
            { 
                Printer.Info(gameObject, $"Unknown task type, will not help: {quest.name}, {taskID}");
                return;
            }
            var task = quest.GetTask(taskID) as BaseTask;
            Add(task);
            Printer.Info(gameObject, $"I will be able to help you with the task {quest} - {taskID} - {task.GetName()}");           
        }

        /// <summary>
        /// Arguments are the help kind, an optional id, and a text, which is used only for the POI
        /// type name.
        /// </summary>
        public static event Action<SidekickHelpType, long?, string> EventSidekickHelp;

        /// <summary>
        /// Reacts only to the adopted quest: it speaks a completion callout and stops tracking the
        /// finished task.
        /// </summary>
        private void OnTaskComplete(Quest quest, int taskID)
        {
            if (quest != _quest)
            {
                return;
            }
            var task = quest.GetTask(taskID);
            if (!(task is BaseTask))
            {
                Printer.Info(gameObject, $"Super strange, the task is not BaseTask, check:{task}");
                return;
            }
            var baseTask = task as BaseTask;
            Verbalize(Callouts.CalloutType.SomethingCompleted);
            var removed = Remove(baseTask);
            Printer.Info(gameObject, $"Removed task from my list of tasks you need help with? {removed}");
        }

        /// <summary>
        /// Tries a tip first, then a POI reveal, then HeroHelp. It returns true whenever a quest is
        /// active, even if HeroHelp finds nothing to do.
        /// </summary>
        public bool HelpActiveQuest()
        {
            if (!HasActiveQuest())
            {
                Printer.Info(gameObject, $"No active quest, I cannot help you!");
                return false;
            }

            if (TryTalkTip(false))
            {
                return true;
            }
            if (AskForVisibilityHelp(POIManager.POIType.TASK))
            {
                return true;
            }

            HeroHelp();
            return true;
        }

        /// <summary>
        /// Speaks one dequeued tip. Automatic calls raise no help event. The one-off motion vector
        /// toward the player turns the sidekick before it talks.
        /// </summary>
        private bool TryTalkTip(bool automaticCall)
        {
            if (!tipPump.IsEmpty())
            {
                var tip = tipPump.Dequeue();
                Printer.Info($"I am telling you about the tip {tip}");
                if (!automaticCall)
                {
                    EventSidekickHelp?.Invoke(SidekickHelpType.Description, 0, null);
                }

                //Faking motion
                var motionDirection = ShortcutPlayer.Instance.transform.position - gameObject.transform.position;
                motionDirection.Normalize();
                Character.Motion.SetMotionTransient(motionDirection);

                Emotion.Talk(tip.LocalizedLines, 1f);
                // Clearing the countdown stops a pending automatic talk from speaking a second tip
                // right after this one.
                autoTalkCountdown = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only on the first task in _taskList: a talk task triggers its dialogue, and a prop
        /// task sends the sidekick to the nearest prop.
        /// </summary>
        private void HeroHelp()
        {
            if (!HasActiveQuest())
            {
                return;
            }

            if (_taskSet.IsNullOrEmpty())
            {
                return;
            }

            BaseTask firstTask = _taskList.FirstOrDefault();
            if (firstTask is TalkTask)
            {
                var talkTask = firstTask as TalkTask;
                HelpTask(talkTask);
            }
            if (firstTask is PropTask)
            {
                var propTask = firstTask as PropTask;
                HelpTask(propTask);
            }
        }

        /// <summary>
        /// Picks the fun-fact prop closest to the sidekick. If that prop's interaction object is
        /// inactive, it returns true without doing anything. The help event fires at once, not on
        /// arrival.
        /// </summary>
        public bool AskForFunFactHelp()
        {
            if (!_funFactProps.IsNullOrEmpty())
            {
                var closest = gameObject.transform.GetClosest(_funFactProps);
                FunFactProp prop = (closest.GetComponent<FunFactProp>());
                if (!prop.OnInteract.gameObject.activeSelf)
                {
                    //Do not nag the player too long!
                    return true;
                }
                Verbalize(Callouts.CalloutType.FunFact);

                // On arrival the interaction runs only when no dialogue is current, and afterwards
                // following resumes.
                Character.Motion.MoveToMarker(prop.Marker, prop.Marker.StopDistance, async (Character character, bool success) =>
                {
                    if (!success)
                    {
                        return;
                    }
                    //This means some other dialogue is in progress so skip this
                    if (Dialogue.Current != null)
                    {
                        return;
                    }
                    await prop.OnInteract.Execute(gameObject);
                    FollowPlayer();
                });
                EventSidekickHelp?.Invoke(SidekickHelpType.GreenSecretPractical, prop.FunFact.Id, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The help event fires before any prop is looked up, so it is reported even when no prop
        /// is registered for the task.
        /// </summary>
        private void HelpTask(PropTask propTask)
        {         
            Verbalize(Callouts.CalloutType.HeroHelp);

            EventSidekickHelp?.Invoke(SidekickHelpType.PropTaskPractical, propTask.IdOriginal, null);
            Prop prop;
            HashSet<Prop> set;
            if (_propDict.TryGetValue(propTask.IdOriginal, out set) && !set.IsNullOrEmpty())
            {
                var closest = gameObject.transform.GetClosest(set);
                prop = closest.GetComponent<Prop>();

                Character.Motion.MoveToMarker(prop.Marker, prop.Marker.StopDistance, async (Character character, bool success) =>
                {
                    if (!success)
                    {
                        return;
                    }

                    await prop.OnInteract.Execute(gameObject);
                    FollowPlayer();
                });
            }
        }

        /// <summary>
        /// Starts the task's dialogue directly, without walking there; OnAnyDialogueFinish resumes
        /// following afterwards.
        /// </summary>
        private void HelpTask(TalkTask talkTask)
        {
            Verbalize(Callouts.CalloutType.TalkTask);
            DialogueManager dialogueManager = DialogueManager.Get(talkTask.DialogueID);

            if (dialogueManager == null)
            {
                Printer.Info(gameObject, "Unable to find the dialogue manager for the talk task, should not happen");
                return;
            }
            EventSidekickHelp?.Invoke(SidekickHelpType.TalkTaskPractical, talkTask.IdOriginal, null);
            dialogueManager.Trigger.Invoke(null);
        }

        private bool HasActiveQuest()
        {
            return _quest != null;
        }

        private bool IsMyQuest(Quest quest)
        {
            return quest == _quest;
        }

        /// <summary>
        /// Adding a duplicate returns false and leaves the list unchanged, so the set and the list
        /// always hold the same tasks.
        /// </summary>
        public bool Add(BaseTask item)
        {
            var wasAdded = _taskSet.Add(item);
            if (wasAdded)
            {
                _taskList.Add(item);
            }

            return wasAdded;

        }

        public bool Remove(BaseTask item)
        {
            var wasRemoved = _taskSet.Remove(item);
            if (wasRemoved)
            {
                _taskList.Remove(item);
            }

            return wasRemoved;

        }

        /// <summary>
        /// Counts the delay down each frame. For example, after a quest tip sets it to 3, it drops
        /// just below zero after about 3 seconds of frames and TryTalkTip(true) fires once. The
        /// value stays negative, so nothing repeats until another quest tip sets it again.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (autoTalkCountdown > 0f)
            {
                autoTalkCountdown -= Time.deltaTime;
                if (autoTalkCountdown < 0f)
                {
                    TryTalkTip(true);
                    //Cleanup happens in TryTalkTip
                }
            }
        }

        /// <summary>
        /// Iterates over a copy so that stale entries can be removed from the live set during the
        /// loop. It enables every available but hidden POI, speaks the callout only once, and
        /// returns true only if at least one POI was enabled.
        /// </summary>
        public bool AskForVisibilityHelp(POIManager.POIType specificType)
        {
            if (!_poiManagerDict.ContainsKey(specificType))
            {
                return false;
            }
            var pois = _poiManagerDict[specificType];
            var haveVerbalized = false;
            foreach (var poi in pois.ToArray())
            {
                if (poi == null || poi.IsCompassProNull)
                {
                    pois.Remove(poi);
                    continue;
                }

                if (poi.PoiAvailable && !poi.PoiEnabled)
                {
                    if (!haveVerbalized)
                    {
                        haveVerbalized = true;
                        Verbalize(Callouts.CalloutType.RevealPoi);
                    }
                    poi.EnablePOI();
                    Printer.Info($"Enabled POI: {poi.name}");
                }
            }

            if (haveVerbalized)
            {
                EventSidekickHelp?.Invoke(SidekickHelpType.TaskRevealPOI, null, specificType.ToString());
            }

            return haveVerbalized;
        }

        /// <summary>
        /// Reports the id of the upcoming essential dialogue as automatic help.
        /// </summary>
        internal void YouHelpEssentialFYI(DialogueManager _upcomingEssentialDialogueManager)
        {
            EventSidekickHelp?.Invoke(SidekickHelpType.AutoEssentialDialogueManager, _upcomingEssentialDialogueManager.Id, null);
        }
    }
}
