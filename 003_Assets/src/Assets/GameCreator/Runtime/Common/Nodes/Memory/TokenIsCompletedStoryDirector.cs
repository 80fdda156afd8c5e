/*
 * Serializable snapshot of a StoryDirector's Completed flag, captured in the constructor. It stays
 * false when the target lacks a StoryDirector.
 */
using System;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public class TokenIsCompletedStoryDirector : Token
    {
        [SerializeField] private bool m_IsCompleted;
        public bool IsCompleted => this.m_IsCompleted;

        public TokenIsCompletedStoryDirector(GameObject target)
        {
            if (target.TryGetComponent(out SydaNex.Managers.StoryDirector storyDirector))
            {
                this.m_IsCompleted = storyDirector.Completed;
            }
        }
    }
}
