// Stand-in for GameCreator's quest nodes that Initializators configures: task POI spot, events on a task, quest conditions, task value instruction.
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Variables;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace GameCreator.Runtime.Quests
{
    // Shows the hotspot as the task's point of interest while the picked task is active.
    [Serializable]
    public class SpotQuestsTaskPoi : Spot
    {
        [SerializeField] private PickTask m_Task = new PickTask();

        public override string Title => $"Point of interest of task {m_Task}";

        [field: NonSerialized] public bool IsShown { get; private set; }

        public override void OnUpdate(Hotspot hotspot)
        {
            base.OnUpdate(hotspot);
            Journal journal = ShortcutPlayer.Get<Journal>();
            IsShown = hotspot.isActiveAndEnabled && journal != null && journal.IsTaskActive(m_Task.Quest, m_Task.TaskId);
        }

        public override void OnDisable(Hotspot hotspot)
        {
            base.OnDisable(hotspot);
            IsShown = false;
        }
    }

    // Runs its trigger when something happens to the picked task in the player's journal.
    [Serializable]
    public abstract class TEventOnTask : VisualScripting.Event
    {
        [SerializeField] protected PickTask m_Task = new PickTask();

        [NonSerialized] private Journal _journal;

        protected override void OnEnable(Trigger trigger)
        {
            base.OnEnable(trigger);
            _journal = ShortcutPlayer.Get<Journal>();
            if (_journal != null)
            {
                Subscribe(_journal);
            }
        }

        protected override void OnDisable(Trigger trigger)
        {
            base.OnDisable(trigger);
            if (_journal != null)
            {
                Unsubscribe(_journal);
            }
        }

        protected abstract void Subscribe(Journal journal);

        protected abstract void Unsubscribe(Journal journal);

        protected void OnTask(Quest quest, int taskId)
        {
            if (m_Trigger != null && quest == m_Task.Quest && taskId == m_Task.TaskId)
            {
                _ = m_Trigger.Execute(new Args(Self, ShortcutPlayer.Instance));
            }
        }
    }

    [Serializable]
    public class EventQuestsOnTaskActivate : TEventOnTask
    {
        protected override void Subscribe(Journal journal) => journal.EventTaskActivate += OnTask;

        protected override void Unsubscribe(Journal journal) => journal.EventTaskActivate -= OnTask;
    }

    [Serializable]
    public class EventQuestsOnTaskComplete : TEventOnTask
    {
        protected override void Subscribe(Journal journal) => journal.EventTaskComplete += OnTask;

        protected override void Unsubscribe(Journal journal) => journal.EventTaskComplete -= OnTask;
    }

    [Serializable]
    public class ConditionQuestsIsQuestActive : Condition
    {
        [SerializeField] private PropertyGetQuest m_Quest = new PropertyGetQuest();

        protected override string Summary => $"is {m_Quest} active";

        protected override bool Run(Args args)
        {
            Journal journal = ShortcutPlayer.Get<Journal>();
            return journal != null && journal.IsQuestActive(m_Quest.Get(args));
        }
    }

    // The quests listed in a LocalListVariables component.
    [Serializable]
    public class QuestsListVariable
    {
        [SerializeField] private PropertyGetGameObject m_LocalList = GetGameObjectSelf.Create();

        public LocalListVariables Get(Args args) => m_LocalList != null ? m_LocalList.Get<LocalListVariables>(args) : null;

        public override string ToString() => m_LocalList?.ToString() ?? "(none)";
    }

    [Serializable]
    public class ConditionQuestsGroupAllCompleted : Condition
    {
        [SerializeField] private QuestsListVariable m_Quests = new QuestsListVariable();

        protected override string Summary => $"quests of {m_Quests} completed";

        protected override bool Run(Args args)
        {
            Journal journal = ShortcutPlayer.Get<Journal>();
            LocalListVariables list = m_Quests.Get(args);
            if (journal == null || list == null)
            {
                return false;
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (list.Get(i) is Quest quest && !journal.IsQuestCompleted(quest))
                {
                    return false;
                }
            }
            return true;
        }
    }

    [Serializable]
    public class InstructionQuestTaskValue : Instruction
    {
        [SerializeField] private PickTask m_Task = new PickTask();
        [SerializeField] private ChangeDecimal m_Value = new ChangeDecimal(1);

        public override string Title => $"Task {m_Task} value {m_Value}";

        protected override async System.Threading.Tasks.Task Run(Args args)
        {
            Journal journal = ShortcutPlayer.Get<Journal>();
            if (journal == null || m_Task.Quest == null)
            {
                return;
            }
            double current = journal.GetTaskValue(m_Task.Quest, m_Task.TaskId);
            await journal.SetTaskValue(m_Task.Quest, m_Task.TaskId, m_Value.Get(current, args));
        }
    }
}
