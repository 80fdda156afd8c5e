/*
 * Saves and restores the Completed flag of a FunFactProp. GetToken snapshots it in a
 * TokenIsCompletedFunFactProp, and OnRemember copies it back. Mismatched token types and targets
 * lacking the component are skipped without error.
 */
using System;
using UnityEngine;
using GameCreator.Runtime.Common;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    [Image(typeof(IconCubeSolid), ColorTheme.Type.Blue)]
    [Title("Is fun fact prop completed")]
    [Category("Fun fact prop/Is Completed")]
    [Description("Remembers if the object is active or not")]
    public class MemoryIsCompletedFunFactProp : Memory
    {
        public override string Title => $"Is fun fact prop completed";

        public override Token GetToken(GameObject target) => new TokenIsCompletedFunFactProp(target);

        public override void OnRemember(GameObject target, Token token)
        {
            if (token is TokenIsCompletedFunFactProp tokenObject)
            {
                // Target without a FunFactProp: the stored flag is ignored.
                if (target.GetComponent<SydaNex.Funfact.FunFactProp>() is SydaNex.Funfact.FunFactProp funFactProp)
                {
                    funFactProp.Completed = tokenObject.IsCompleted;
                }
            }
        }
    }
}
