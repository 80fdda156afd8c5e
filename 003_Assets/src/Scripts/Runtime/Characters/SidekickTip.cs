/*
 * Describes one tip a sidekick can speak: its kind, its quest and task ids, and its localized
 * lines. A quest tip listens for the journal tracking and untracking its quest; a task tip listens
 * for its task being activated and completed. On a match it raises static start and finish events
 * that any sidekick can collect. Equality and hashing use the kind, the quest and both task ids,
 * so two components with the same settings count as the same tip.
 */
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Quests;
using SydaNex.Util;
using TordeLix.Tasks;
using UnityEngine;
using UnityEngine.Localization;

namespace SydaNex
{
    public class SidekickTip : MonoBehaviour
    {
        public enum TipType
        {
            QUEST,
            TASK,
        }

        [SerializeField]
        private TipType _type;

        [SerializeField]
        private Quest _quest;

        /// <summary>
        /// Used only for equality, hashing and ToString; journal events are matched against
        /// _taskGameCreatorId.
        /// </summary>
        [SerializeField]
        private long _taskId;

		[SerializeField]
		private int _taskGameCreatorId;

        [SerializeField]
        private LocalizedString[] _localizedLines;

        public static event Action<SidekickTip> EventOnAnySidekickTip;
        public static event Action<SidekickTip> EventOnAnySidekickTipFinished;

        private Journal _journal;
        public TipType Type { get => _type; }
        public Quest Quest { get => _quest; }
        public long TaskId { get => _taskId; }
        public LocalizedString[] LocalizedLines { get => _localizedLines; }
        public int TaskGameCreatorId { get => _taskGameCreatorId;  }

        /// <summary>
        /// The journal is looked up once. When it is null, OnEnable and OnDisable do nothing and
        /// the tip never fires.
        /// </summary>
        private void Awake()
        {
            _journal = ShortcutPlayer.Get<Journal>();
        }

        /// <summary>
        /// Subscribes only to the pair of events for this tip's kind; OnDisable uses the same
        /// switch to detach that pair.
        /// </summary>
        protected void OnEnable()
        {
            if (_journal == null)
            {
                return;
            }
            switch (_type)
            {
                case TipType.QUEST: 
                    _journal.EventQuestTrack += OnQuestTrack; 
                    _journal.EventQuestUntrack += OnQuestUntrack;
                    break;
                case TipType.TASK:
                    _journal.EventTaskActivate += OnTaskActivate;
                    _journal.EventTaskComplete += OnTaskComplete;
                    break;
            }
        }

        protected void OnDisable()
        {
            if (_journal == null)
            {
                return;
            }
            switch (_type)
            {
                case TipType.QUEST:
                    _journal.EventQuestTrack -= OnQuestTrack;
                    _journal.EventQuestUntrack -= OnQuestUntrack;
                    break;
                case TipType.TASK:
                    _journal.EventTaskActivate -= OnTaskActivate;
                    _journal.EventTaskComplete -= OnTaskComplete;

                    break;
            }
        }

        private void OnTaskActivate(Quest quest, int taskIdGameCreator)
        {
            // Fires only for the configured quest and task id, so other tasks of the same quest
            // are ignored.
            if (quest == _quest && taskIdGameCreator == _taskGameCreatorId && TipType.TASK == _type)
            {
                EventOnAnySidekickTip?.Invoke(this);
            }
        }

        private void OnTaskComplete(Quest quest, int taskIdGameCreator)
        {
            if (quest == _quest && taskIdGameCreator == _taskGameCreatorId && TipType.TASK == _type)
            {
                EventOnAnySidekickTipFinished?.Invoke(this);
            }
        }

        private void OnQuestTrack(Quest quest)
		{
			if (quest == _quest && _type == TipType.QUEST)
			{
                EventOnAnySidekickTip?.Invoke(this);
            }
		}

		private void OnQuestUntrack(Quest quest)
		{
            if (quest == _quest && _type == TipType.QUEST)
            {
				EventOnAnySidekickTipFinished?.Invoke(this);
			}
		}

        public override string ToString() => $"{_type}: quest: {_quest?.name}, taskId: {_taskId}, gameCreatorId: {_taskGameCreatorId} ";

        /// <summary>
        /// Sets the fields for tips created in code; existing subscriptions are not changed.
        /// </summary>
        public void Initialize(TipType tipType, Quest quest, long taskId, int taskGameCreatorId, LocalizedString[] localizedLines)
        {
            _type = tipType;
            _quest = quest;
            _taskId = taskId;
            _taskGameCreatorId = taskGameCreatorId;
            _localizedLines = localizedLines;
        }

        /// <summary>
        /// Compares the same four fields that GetHashCode combines, so equal tips hash alike. An
        /// object that is not a tip falls back to the base comparison.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other is SidekickTip tip)
            {
                return _type == tip._type && _quest == tip._quest && _taskId == tip._taskId && _taskGameCreatorId == tip._taskGameCreatorId;
            }
            return base.Equals(other);
        }

        /// <summary>
        /// Starts at 17 and, for each field, multiplies by 23 and adds that field's hash; an
        /// overflow wraps because the block is unchecked. A null quest contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
				hash = hash * 23 + _type.GetHashCode();
				hash = hash * 23 + (_quest != null ? _quest.GetHashCode() : 0);
				hash = hash * 23 + _taskId.GetHashCode();
				hash = hash * 23 + _taskGameCreatorId.GetHashCode();
				return hash;
            }
        }
    }
}
