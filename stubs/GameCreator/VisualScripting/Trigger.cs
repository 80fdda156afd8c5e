// Stand-in for GameCreator's Trigger, Conditions, Hotspot and Spot components: run instruction lists, check the player's range each frame.
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.VisualScripting
{
    public abstract class BaseActions : MonoBehaviour
    {
        // Starts the actions without waiting for them; target is who caused it (the object itself when null).
        public void Invoke(GameObject self = null)
        {
            _ = ExecuteFrom(self);
        }

        protected abstract Task ExecuteFrom(GameObject target);
    }

    // Runs its instructions when executed or invoked (by its Event, by code, by the host's interaction).
    public class Trigger : BaseActions
    {
        [SerializeReference] private Event m_TriggerEvent;
        [SerializeField] private InstructionList m_Instructions = new InstructionList();

        public bool IsExecuting { get; private set; }

        protected virtual void OnEnable()
        {
            m_TriggerEvent?.Enable(this);
        }

        protected virtual void OnDisable()
        {
            m_TriggerEvent?.Disable(this);
        }

        public async Task Execute(Args args)
        {
            if (IsExecuting)
            {
                return;
            }
            IsExecuting = true;
            try
            {
                await m_Instructions.Run(args ?? new Args(gameObject));
            }
            finally
            {
                IsExecuting = false;
            }
        }

        public Task Execute(GameObject target)
        {
            return Execute(new Args(gameObject, target != null ? target : gameObject));
        }

        protected override Task ExecuteFrom(GameObject target) => Execute(target);
    }

    // Runs the first branch whose conditions pass.
    public class Conditions : BaseActions
    {
        [SerializeField] private Branch[] m_Branches = new Branch[0];

        public async Task Execute(Args args)
        {
            foreach (Branch branch in m_Branches)
            {
                if (branch != null && await branch.Run(args))
                {
                    return;
                }
            }
        }

        protected override Task ExecuteFrom(GameObject target)
        {
            return Execute(new Args(gameObject, target != null ? target : gameObject));
        }
    }

    [Serializable]
    public abstract class Spot
    {
        public virtual string Title => GetType().Name;

        public virtual void OnEnable(Hotspot hotspot)
        {
        }

        public virtual void OnUpdate(Hotspot hotspot)
        {
        }

        public virtual void OnDisable(Hotspot hotspot)
        {
        }

        public virtual void OnDestroy(Hotspot hotspot)
        {
        }
    }

    // Active while enabled and its target (the player by default) is within the radius; updates its spots every frame.
    public class Hotspot : MonoBehaviour
    {
        [SerializeField] private PropertyGetGameObject m_Target = GetGameObjectPlayer.Create();
        [SerializeField] private float m_Radius = 3f;
        [SerializeReference] private Spot[] m_Spots = new Spot[0];

        public GameObject Target => m_Target != null ? m_Target.Get(new Args(gameObject)) : null;

        public bool IsActive { get; private set; }

        public bool InRange(GameObject other)
        {
            return other != null && Vector3.Distance(other.transform.position, transform.position) <= m_Radius;
        }

        private void OnEnable()
        {
            foreach (Spot spot in m_Spots)
            {
                spot?.OnEnable(this);
            }
        }

        private void Update()
        {
            IsActive = isActiveAndEnabled && InRange(Target);
            foreach (Spot spot in m_Spots)
            {
                spot?.OnUpdate(this);
            }
        }

        private void OnDisable()
        {
            IsActive = false;
            foreach (Spot spot in m_Spots)
            {
                spot?.OnDisable(this);
            }
        }

        private void OnDestroy()
        {
            IsActive = false;
            foreach (Spot spot in m_Spots)
            {
                spot?.OnDestroy(this);
            }
        }
    }
}
