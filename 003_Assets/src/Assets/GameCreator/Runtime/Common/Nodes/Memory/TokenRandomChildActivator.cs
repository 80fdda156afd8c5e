/*
 * Serializable snapshot of a RandomChildActivator's Index, captured in the constructor. It stays 0
 * when the target has no RandomChildActivator.
 */
using System;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public class TokenRandomChildActivator : Token
    {
        [SerializeField] private int index;

        public int Index => this.index;

        public TokenRandomChildActivator(GameObject target)
        {
            if (target.TryGetComponent(out SydaNex.Props.RandomChildActivator randomChildActivator))
            {
                this.index = randomChildActivator.Index;
            }
        }
    }
}
