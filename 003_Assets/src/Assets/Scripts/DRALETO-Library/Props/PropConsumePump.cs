using System;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace SydaNex.Props
{
    public class PropConsumePump : Singleton<PropConsumePump>
    {
        public enum Type
        {
            Destroyed,
            Collected,
            Crafted
        }

        public event Action EventOnDestroyableConsumed;
        public event Action EventOnCollecableConsumed;
        public event Action EventOnCraftableConsumed;

        public void Destroyed() => EventOnDestroyableConsumed?.Invoke();
        public void Collected() => EventOnCollecableConsumed?.Invoke();
        public void Crafted() => EventOnCraftableConsumed?.Invoke();
    }
}
