/*
 * Saves and restores the Completed flag of a DialogueManager. GetToken captures the flag in a
 * TokenIsCompletedDialogueManager, and OnRemember copies it back. Nothing happens if the token is
 * of another type or the target has no DialogueManager.
 */
using System;
using UnityEngine;
using GameCreator.Runtime.Common;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    [Image(typeof(IconCubeSolid), ColorTheme.Type.Blue)]
    [Title("Is dialogue manager completed")]
    [Category("Dialogue manager/Is Completed")]
    [Description("Remembers if the object is active or not")]
    public class MemoryIsCompletedDialogueManager : Memory
    {
        public override string Title => $"Is dialogue manager completed";

        public override Token GetToken(GameObject target) => new TokenIsCompletedDialogueManager(target);

        public override void OnRemember(GameObject target, Token token)
        {
            if (token is TokenIsCompletedDialogueManager tokenObject)
            {
                // Missing DialogueManager component means the saved value is dropped.
                if (target.GetComponent<DialogueManager>() is DialogueManager dialogueManager)
                {
                    dialogueManager.Completed = tokenObject.IsCompleted;
                }
            }
        }
    }
}
