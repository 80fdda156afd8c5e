/*
 * Serializable snapshot of a FunFactProp's Completed flag, captured in the constructor. It
 * defaults to false when the target has no FunFactProp.
 */
using System;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public class TokenIsCompletedFunFactProp : Token
    {
        [SerializeField] private bool m_IsCompleted;
        public bool IsCompleted => this.m_IsCompleted;

        public TokenIsCompletedFunFactProp(GameObject target)
        {
            if (target.TryGetComponent(out SydaNex.Funfact.FunFactProp funFactProp))
            {
                this.m_IsCompleted = funFactProp.Completed;
            }
        }
    }
}
