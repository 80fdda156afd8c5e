// Stand-in for GameCreator's Journal: the player's quest and task state (activate, track, task values, complete) with the events the project listens to.
using System;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.Quests
{
    public class QuestEntry
    {
        public State State { get; internal set; }
        public bool IsTracking { get; internal set; }
    }

    public class TaskEntry
    {
        public State State { get; internal set; }
        public double Value { get; internal set; }
    }

    public readonly struct TaskKey : IEquatable<TaskKey>
    {
        public TaskKey(string questId, int taskId)
        {
            QuestId = questId;
            TaskId = taskId;
        }

        public string QuestId { get; }
        public int TaskId { get; }

        public bool Equals(TaskKey other) => QuestId == other.QuestId && TaskId == other.TaskId;
        public override bool Equals(object obj) => obj is TaskKey other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(QuestId, TaskId);
    }

    // The journal's state as the save keeps it.
    [Serializable]
    public class JournalData
    {
        [Serializable]
        public class QuestRecord
        {
            public string quest;
            public State state;
            public bool tracking;
        }

        [Serializable]
        public class TaskRecord
        {
            public string quest;
            public int task;
            public State state;
            public double value;
        }

        public List<QuestRecord> quests = new List<QuestRecord>();
        public List<TaskRecord> tasks = new List<TaskRecord>();
    }

    // Activating a quest activates its first root task; finishing a task activates its next sibling (or finishes its parent);
    // a quest is complete when all its root tasks are. Everything happens at once, so callers may Wait() on the returned tasks.
    public class Journal : MonoBehaviour
    {
        private readonly Dictionary<string, QuestEntry> _quests = new Dictionary<string, QuestEntry>();
        private readonly Dictionary<TaskKey, TaskEntry> _tasks = new Dictionary<TaskKey, TaskEntry>();

        public Dictionary<string, QuestEntry> QuestEntries => _quests;
        public Dictionary<TaskKey, TaskEntry> TaskEntries => _tasks;

        public event Action<Quest> EventQuestActivate;
        public event Action<Quest> EventQuestComplete;
        public event Action<Quest> EventQuestTrack;
        public event Action<Quest> EventQuestUntrack;
        public event Action<Quest, int> EventTaskActivate;
        public event Action<Quest, int> EventTaskComplete;

        // ---- quests ----

        public System.Threading.Tasks.Task ActivateQuest(Quest quest)
        {
            if (quest == null || QuestState(quest) != State.Inactive)
            {
                return System.Threading.Tasks.Task.CompletedTask;
            }
            QuestsList.Register(quest);
            QuestOf(quest).State = State.Active;
            EventQuestActivate?.Invoke(quest);
            ActivateFirstOf(quest, quest.Tasks.Children(0));
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public bool TrackQuest(Quest quest)
        {
            if (quest == null || QuestState(quest) != State.Active || QuestOf(quest).IsTracking)
            {
                return false;
            }
            QuestOf(quest).IsTracking = true;
            EventQuestTrack?.Invoke(quest);
            return true;
        }

        public bool UntrackQuest(Quest quest)
        {
            if (quest == null || !IsQuestTracking(quest))
            {
                return false;
            }
            QuestOf(quest).IsTracking = false;
            EventQuestUntrack?.Invoke(quest);
            return true;
        }

        public bool IsQuestActive(Quest quest) => QuestState(quest) == State.Active;

        public bool IsQuestCompleted(Quest quest) => QuestState(quest) == State.Completed;

        public bool IsQuestTracking(Quest quest) => quest != null && _quests.TryGetValue(quest.Id, out QuestEntry entry) && entry.IsTracking;

        public State QuestState(Quest quest) => quest != null && _quests.TryGetValue(quest.Id, out QuestEntry entry) ? entry.State : State.Inactive;

        // ---- tasks ----

        public bool IsTaskActive(Quest quest, int taskId) => TaskState(quest, taskId) == State.Active;

        public bool IsTaskCompleted(Quest quest, int taskId) => TaskState(quest, taskId) == State.Completed;

        public State TaskState(Quest quest, int taskId)
        {
            return quest != null && _tasks.TryGetValue(new TaskKey(quest.Id, taskId), out TaskEntry entry) ? entry.State : State.Inactive;
        }

        public double GetTaskValue(Quest quest, int taskId)
        {
            return quest != null && _tasks.TryGetValue(new TaskKey(quest.Id, taskId), out TaskEntry entry) ? entry.Value : 0;
        }

        public System.Threading.Tasks.Task SetTaskValue(Quest quest, int taskId, double value)
        {
            if (quest == null || quest.GetTask(taskId) == null)
            {
                return System.Threading.Tasks.Task.CompletedTask;
            }
            TaskEntry entry = TaskOf(quest, taskId);
            entry.Value = value;

            double max = quest.GetTask(taskId).MaxValue;
            if (max > 0 && value >= max && entry.State == State.Active)
            {
                CompleteTask(quest, taskId);
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task CompleteTask(Quest quest, int taskId)
        {
            if (quest == null || quest.GetTask(taskId) == null || !IsQuestActive(quest) || IsTaskCompleted(quest, taskId))
            {
                return System.Threading.Tasks.Task.CompletedTask;
            }

            TaskEntry entry = TaskOf(quest, taskId);
            entry.State = State.Completed;
            EventTaskComplete?.Invoke(quest, taskId);

            int parent = quest.Tasks.Parent(taskId);
            List<int> siblings = quest.Tasks.Children(parent);
            if (ActivateFirstOf(quest, siblings))
            {
                return System.Threading.Tasks.Task.CompletedTask;
            }
            if (siblings.TrueForAll(id => IsTaskCompleted(quest, id)))
            {
                if (parent != 0)
                {
                    CompleteTask(quest, parent);
                }
                else
                {
                    CompleteQuest(quest);
                }
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        // ---- saving ----

        public JournalData Export()
        {
            JournalData data = new JournalData();
            foreach (KeyValuePair<string, QuestEntry> pair in _quests)
            {
                data.quests.Add(new JournalData.QuestRecord { quest = pair.Key, state = pair.Value.State, tracking = pair.Value.IsTracking });
            }
            foreach (KeyValuePair<TaskKey, TaskEntry> pair in _tasks)
            {
                data.tasks.Add(new JournalData.TaskRecord { quest = pair.Key.QuestId, task = pair.Key.TaskId, state = pair.Value.State, value = pair.Value.Value });
            }
            return data;
        }

        // Takes the saved state, then tells the listeners about the quests, tracking and tasks that are active.
        public void Import(JournalData data)
        {
            _quests.Clear();
            _tasks.Clear();
            foreach (JournalData.QuestRecord record in data.quests ?? new List<JournalData.QuestRecord>())
            {
                _quests[record.quest] = new QuestEntry { State = record.state, IsTracking = record.tracking };
            }
            foreach (JournalData.TaskRecord record in data.tasks ?? new List<JournalData.TaskRecord>())
            {
                _tasks[new TaskKey(record.quest, record.task)] = new TaskEntry { State = record.state, Value = record.value };
            }

            QuestsList quests = Settings.From<QuestsRepository>().Quests;
            foreach (KeyValuePair<string, QuestEntry> pair in new List<KeyValuePair<string, QuestEntry>>(_quests))
            {
                Quest quest = quests.Get(pair.Key);
                if (quest == null || pair.Value.State != State.Active)
                {
                    continue;
                }
                EventQuestActivate?.Invoke(quest);
                if (pair.Value.IsTracking)
                {
                    EventQuestTrack?.Invoke(quest);
                }
                foreach (int taskId in quest.Tasks.AllIds)
                {
                    if (IsTaskActive(quest, taskId))
                    {
                        EventTaskActivate?.Invoke(quest, taskId);
                    }
                }
            }
        }

        // ---- inside ----

        private void CompleteQuest(Quest quest)
        {
            QuestOf(quest).State = State.Completed;
            EventQuestComplete?.Invoke(quest);
            UntrackQuest(quest);
        }

        // Activates the first not yet completed task of the list; false when all are done (or one is already active).
        private bool ActivateFirstOf(Quest quest, List<int> taskIds)
        {
            foreach (int taskId in taskIds)
            {
                State state = TaskState(quest, taskId);
                if (state == State.Completed)
                {
                    continue;
                }
                if (state == State.Active)
                {
                    return true;
                }
                TaskOf(quest, taskId).State = State.Active;
                EventTaskActivate?.Invoke(quest, taskId);
                ActivateFirstOf(quest, quest.Tasks.Children(taskId));
                return true;
            }
            return false;
        }

        private QuestEntry QuestOf(Quest quest)
        {
            if (!_quests.TryGetValue(quest.Id, out QuestEntry entry))
            {
                entry = new QuestEntry();
                _quests[quest.Id] = entry;
            }
            return entry;
        }

        private TaskEntry TaskOf(Quest quest, int taskId)
        {
            TaskKey key = new TaskKey(quest.Id, taskId);
            if (!_tasks.TryGetValue(key, out TaskEntry entry))
            {
                entry = new TaskEntry();
                _tasks[key] = entry;
            }
            return entry;
        }
    }
}
