// Stand-in for GameCreator's quest nodes: those that Initializators configures (task POI spot, event on a task, quest conditions) and the task value instruction.
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Variables;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace GameCreator.Runtime.Quests
{
    // The quest nodes that Initializators configures (the fields it writes); no scene here runs them.
    [Serializable]
    public class SpotQuestsTaskPoi : Spot
    {
        [SerializeField] private PickTask m_Task = new PickTask();
    }

    [Serializable]
    public abstract class TEventOnTask : VisualScripting.Event
    {
        [SerializeField] protected PickTask m_Task = new PickTask();
    }

    [Serializable]
    public class ConditionQuestsIsQuestActive : Condition
    {
        [SerializeField] private PropertyGetQuest m_Quest = new PropertyGetQuest();

        protected override bool Run(Args args) => throw new NotSupportedException();
    }

    [Serializable]
    public class QuestsListVariable
    {
        [SerializeField] private PropertyGetGameObject m_LocalList = GetGameObjectSelf.Create();
    }

    [Serializable]
    public class ConditionQuestsGroupAllCompleted : Condition
    {
        [SerializeField] private QuestsListVariable m_Quests = new QuestsListVariable();

        protected override bool Run(Args args) => throw new NotSupportedException();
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
