// Stand-in for GameCreator's quest nodes that Initializators configures: task POI spot, event on a task, quest conditions, task value instruction.
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Variables;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace GameCreator.Runtime.Quests
{
    // The fields that Initializators writes; no scene here runs these nodes.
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

        /// <summary>
        /// Throws in this stub; GameCreator's condition checks whether the quest is active.
        /// </summary>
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

        /// <summary>
        /// Throws here; GameCreator changes the task's value.
        /// </summary>
        protected override System.Threading.Tasks.Task Run(Args args) => throw new NotSupportedException();
    }
}
