// Stand-in for GameCreator's trigger events "On Start" (runs its actions when the scene starts) and "On Input" (runs its trigger when an input action is performed).
using System;
using System.Linq;
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.InputSystem;

namespace GameCreator.Runtime.VisualScripting
{
    public class OnStart : MonoBehaviour
    {
        [SerializeField] private BaseActions _actions;

        private void Start()
        {
            _actions.Invoke(gameObject);
        }
    }

    [Serializable]
    public class EventInputAction : Event
    {
        [SerializeField] private InputActionAsset m_InputAsset;
        [SerializeField] private string m_ActionMap;
        [SerializeField] private string m_Action;
        [NonSerialized] private InputAction _action;

        public EventInputAction(InputActionAsset asset, string map, string action)
        {
            m_InputAsset = asset;
            m_ActionMap = map;
            m_Action = action;
        }

        protected override void OnEnable(Trigger trigger)
        {
            base.OnEnable(trigger);
            _action = m_InputAsset.FindActionMap(m_ActionMap).actions.First(a => a.name == m_Action);
            _action.performed += OnPerformed;
        }

        protected override void OnDisable(Trigger trigger)
        {
            base.OnDisable(trigger);
            if (_action != null)
            {
                _action.performed -= OnPerformed;
            }
        }

        private void OnPerformed(InputAction.CallbackContext context)
        {
            _ = m_Trigger.Execute(new Args(Self, ShortcutPlayer.Instance));
        }
    }
}
