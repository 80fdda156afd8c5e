/*
 * Serializable snapshot of a DialogueManager's Completed flag, read once at construction. It stays
 * false when the target lacks a DialogueManager.
 */
using System;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public class TokenIsCompletedDialogueManager : Token
    {
        [SerializeField] private bool m_IsCompleted;
        public bool IsCompleted => this.m_IsCompleted;

        public TokenIsCompletedDialogueManager(GameObject target)
        {
            if (target.TryGetComponent(out DialogueManager dialogueManager))
            {
                this.m_IsCompleted = dialogueManager.Completed;
            }
        }
    }
}
