/*
 * Saves and restores the Index of a RandomChildActivator. GetToken snapshots it in a
 * TokenRandomChildActivator, and OnRemember assigns the stored index back. Nothing happens for
 * another token type or a target without the component.
 */
using System;
using UnityEngine;
using GameCreator.Runtime.Common;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    [Image(typeof(IconCubeSolid), ColorTheme.Type.Blue)]
    [Title("Random child activator memory")]
    [Category("Random child activator/Record index")]
    [Description("Remembers the activated item")]
    public class MemoryRandomChildActivator : Memory
    {
        public override string Title => $"Random child activator memory";

        public override Token GetToken(GameObject target) => new TokenRandomChildActivator(target);

        public override void OnRemember(GameObject target, Token token)
        {
            if (token is TokenRandomChildActivator tokenObject)
            {
                // Without a RandomChildActivator on the target, the saved index is ignored.
                if (target.GetComponent<SydaNex.Props.RandomChildActivator>() is SydaNex.Props.RandomChildActivator randomChildActivator)
                {
                    randomChildActivator.Index = tokenObject.Index;
                }
            }
        }
    }
}
