/*
 * Saves and restores the Completed flag of a FunFactManager. GetToken snapshots it in a
 * TokenIsCompletedFunFactManager, and OnRemember assigns the stored flag back. A token of another
 * type or a target without a FunFactManager leaves everything untouched.
 */
using System;
using UnityEngine;
using GameCreator.Runtime.Common;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    [Image(typeof(IconCubeSolid), ColorTheme.Type.Blue)]
    [Title("Is fun fact manager completed")]
    [Category("Fun fact manager/Is Completed")]
    [Description("Remembers if the object is active or not")]
    public class MemoryIsCompletedFunFactManager : Memory
    {
        public override string Title => $"Is fun fact manager completed";

        public override Token GetToken(GameObject target) => new TokenIsCompletedFunFactManager(target);

        public override void OnRemember(GameObject target, Token token)
        {
            if (token is TokenIsCompletedFunFactManager tokenObject)
            {
                // Without a FunFactManager on the target, nothing is restored.
                if (target.GetComponent<SydaNex.Funfact.FunFactManager>() is SydaNex.Funfact.FunFactManager funFactManager)
                {
                    funFactManager.Completed = tokenObject.IsCompleted;
                }
            }
        }
    }
}
