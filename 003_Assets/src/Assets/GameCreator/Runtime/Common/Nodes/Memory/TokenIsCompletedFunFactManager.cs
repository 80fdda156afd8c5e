/*
 * Serializable snapshot of a FunFactManager's Completed flag, captured in the constructor. It
 * stays false when the target has no FunFactManager.
 */
using System;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public class TokenIsCompletedFunFactManager : Token
    {
        [SerializeField] private bool m_IsCompleted;
        public bool IsCompleted => this.m_IsCompleted;

        public TokenIsCompletedFunFactManager(GameObject target)
        {
            if (target.TryGetComponent(out SydaNex.Funfact.FunFactManager funFactManager))
            {
                this.m_IsCompleted = funFactManager.Completed;
            }
        }
    }
}
