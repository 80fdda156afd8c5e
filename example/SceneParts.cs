// Scene parts that a designer wires in GameCreator's inspector: a method a trigger calls, an input map, a key that runs a trigger.
using System;
using System.Linq;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Melee;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public static class SceneParts
{
    // A method a trigger calls on a scene object (what the inspector wires into InstructionDoRuntimeStuff).
    public static Instruction Call(Action<GameObject> method, PropertyGetGameObject argument = null)
    {
        InstructionDoRuntimeStuff call = new InstructionDoRuntimeStuff();
        UnityEvent<GameObject> unityEvent = new UnityEvent<GameObject>();
        unityEvent.AddListener(go => method(go));
        Layout.Set(call, "m_Method", unityEvent);
        if (argument != null)
        {
            Layout.Set(call, "m_InteractingCharacter", argument);
        }
        return call;
    }

    public static InputMapFromAsset Map(InputActionAsset asset, string map)
    {
        InputMapFromAsset input = new InputMapFromAsset();
        Layout.Set(input, "m_InputAsset", asset);
        Layout.Set(input, "m_ActionMap", map);
        return input;
    }
}

// The key a trigger listens to (what a player-input binding does in the scene): runs the trigger when the action is performed.
[Serializable]
public class EventInputAction : GameCreator.Runtime.VisualScripting.Event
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
