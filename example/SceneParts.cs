// Scene parts that a designer wires in GameCreator's inspector: a method a trigger calls, an input map.
using System;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Melee;
using GameCreator.Runtime.VisualScripting;
using UnityEditor.Events;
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
        UnityEventTools.AddPersistentListener(unityEvent, go => method(go));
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
