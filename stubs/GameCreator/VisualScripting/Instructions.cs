// Stand-in for GameCreator's visual scripting nodes: Instruction/InstructionList, Condition/ConditionList, Event and the T* bases the project derives from.
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    public abstract class Instruction
    {
        public virtual string Title => GetType().Name;

        // Offset to the next instruction of the list: 1 goes on, int.MaxValue stops the list.
        protected int NextInstruction { get; set; } = 1;

        protected Task DefaultResult => Task.CompletedTask;

        protected abstract Task Run(Args args);

        internal async Task<int> Schedule(Args args)
        {
            NextInstruction = 1;
            await Run(args);
            return NextInstruction;
        }

        // Waits until that much game (or unscaled) time has passed; the frames go on meanwhile.
        protected async Task Time(float duration, TimeMode mode)
        {
            mode ??= new TimeMode(TimeMode.UpdateMode.Update);
            float start = mode.Time;
            while (mode.Time - start < duration)
            {
                await Task.Yield();
            }
        }

        public override string ToString() => Title;
    }

    [Serializable]
    public class InstructionList
    {
        [SerializeReference] private Instruction[] m_Instructions = new Instruction[0];

        public InstructionList()
        {
        }

        public InstructionList(params Instruction[] instructions)
        {
            m_Instructions = instructions ?? new Instruction[0];
        }

        public bool IsRunning { get; private set; }

        // Runs the instructions in order, each awaited before the next.
        public async Task Run(Args args)
        {
            IsRunning = true;
            try
            {
                long index = 0;
                while (m_Instructions != null && index < m_Instructions.Length)
                {
                    Instruction instruction = m_Instructions[index];
                    int next = 1;
                    if (instruction != null)
                    {
                        try
                        {
                            next = await instruction.Schedule(args);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    index += next;
                }
            }
            finally
            {
                IsRunning = false;
            }
        }
    }

    [Serializable]
    public abstract class Condition
    {
        [SerializeField] private bool m_Sign = true;

        protected virtual string Summary => GetType().Name;

        public string Title => m_Sign ? Summary : $"not {Summary}";

        protected abstract bool Run(Args args);

        public bool Check(Args args) => Run(args ?? Args.EMPTY) == m_Sign;

        public override string ToString() => Title;
    }

    [Serializable]
    public class ConditionList
    {
        [SerializeReference] private Condition[] m_Conditions = new Condition[0];

        public ConditionList()
        {
        }

        public ConditionList(params Condition[] conditions)
        {
            m_Conditions = conditions ?? new Condition[0];
        }

        public int Length => m_Conditions?.Length ?? 0;

        public Condition Get(int index) => m_Conditions[index];

        // All conditions true (an empty list is true).
        public bool Check(Args args)
        {
            if (m_Conditions == null)
            {
                return true;
            }
            foreach (Condition condition in m_Conditions)
            {
                if (condition != null && !condition.Check(args))
                {
                    return false;
                }
            }
            return true;
        }
    }

    // What starts a Trigger; it is enabled and disabled with its Trigger.
    [Serializable]
    public abstract class Event
    {
        [NonSerialized] protected Trigger m_Trigger;

        protected GameObject Self => m_Trigger != null ? m_Trigger.gameObject : null;

        protected virtual void OnEnable(Trigger trigger)
        {
            m_Trigger = trigger;
        }

        protected virtual void OnDisable(Trigger trigger)
        {
        }

        internal void Enable(Trigger trigger) => OnEnable(trigger);

        internal void Disable(Trigger trigger) => OnDisable(trigger);
    }

    [Serializable]
    public abstract class TInstructionCharacterProperty : Instruction
    {
        [SerializeField] protected PropertyGetGameObject m_Character = GetGameObjectPlayer.Create();
    }

    [Serializable]
    public abstract class TInstructionCharacterNavigation : Instruction
    {
        [SerializeField] protected PropertyGetGameObject m_Character = GetGameObjectPlayer.Create();
    }

    [Serializable]
    public abstract class TInstructionTransform : Instruction
    {
        [SerializeField] protected PropertyGetGameObject m_Transform = GetGameObjectSelf.Create();
    }

    // ---- the built-in nodes that the project configures (Initializators) ----

    [Serializable]
    public class InstructionGameObjectSetActive : Instruction
    {
        [SerializeField] private PropertyGetGameObject m_GameObject = GetGameObjectSelf.Create();
        [SerializeField] private PropertyGetBool m_Active = GetBoolValue.Create(true);

        public override string Title => $"Set {m_GameObject} active {m_Active}";

        protected override Task Run(Args args)
        {
            GameObject gameObject = m_GameObject.Get(args);
            if (gameObject != null)
            {
                gameObject.SetActive(m_Active.Get(args));
            }
            return DefaultResult;
        }
    }

    [Serializable]
    public class ConditionVisualScriptingConditionsOR : Condition
    {
        [SerializeField] private ConditionList m_Conditions = new ConditionList();

        protected override string Summary => "any of the conditions";

        protected override bool Run(Args args)
        {
            for (int i = 0; i < m_Conditions.Length; i++)
            {
                Condition condition = m_Conditions.Get(i);
                if (condition != null && condition.Check(args))
                {
                    return true;
                }
            }
            return false;
        }
    }

    // Conditions that, when they pass, run the instructions.
    [Serializable]
    public class Branch
    {
        [SerializeField] private ConditionList m_ConditionList = new ConditionList();
        [SerializeField] private InstructionList m_InstructionList = new InstructionList();

        public async Task<bool> Run(Args args)
        {
            if (!m_ConditionList.Check(args))
            {
                return false;
            }
            await m_InstructionList.Run(args);
            return true;
        }
    }
}
