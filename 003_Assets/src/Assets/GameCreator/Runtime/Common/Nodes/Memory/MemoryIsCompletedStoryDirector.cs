/*
 * Saves and restores the Completed flag of a StoryDirector. GetToken records it in a
 * TokenIsCompletedStoryDirector, and OnRemember writes it back. Nothing is written when the token
 * is of another type or the target has no StoryDirector.
 */
using System;
using UnityEngine;
using GameCreator.Runtime.Common;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    [Image(typeof(IconCubeSolid), ColorTheme.Type.Blue)]
    [Title("Is story director completed")]
    [Category("Story director/Is Completed")]
    [Description("Remembers if the object is active or not")]
    public class MemoryIsCompletedStoryDirector : Memory
    {
        public override string Title => $"Is story director completed";

        public override Token GetToken(GameObject target) => new TokenIsCompletedStoryDirector(target);

        public override void OnRemember(GameObject target, Token token)
        {
            if (token is TokenIsCompletedStoryDirector tokenObject)
            {
                // Missing StoryDirector component means the saved flag is dropped.
                if (target.GetComponent<SydaNex.Managers.StoryDirector>() is SydaNex.Managers.StoryDirector storyDirector)
                {
                    storyDirector.Completed = tokenObject.IsCompleted;
                }
            }
        }
    }
}
