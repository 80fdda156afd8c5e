// Stand-in for GameCreator's InputMapFromAsset: an action map of an Input Action asset, by name.
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public class InputMapFromAsset
    {
        [SerializeField] private InputActionAsset m_InputAsset;
        [SerializeField] private string m_ActionMap;

        public InputActionMap InputMap => m_InputAsset != null ? m_InputAsset.FindActionMap(m_ActionMap) : null;

        public override string ToString() => m_ActionMap ?? "(none)";
    }
}
