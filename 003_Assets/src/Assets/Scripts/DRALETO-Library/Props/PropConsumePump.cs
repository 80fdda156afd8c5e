/*
 * A singleton that relays three kinds of prop consumption (destroyed, collected and crafted) as
 * parameterless events; a caller invokes the matching method, and every subscriber to that event
 * is notified.
 */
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
        public event Action EventOnCollectableConsumed;
        public event Action EventOnCraftableConsumed;

        public void Destroyed() => EventOnDestroyableConsumed?.Invoke();
        public void Collected() => EventOnCollectableConsumed?.Invoke();
        public void Crafted() => EventOnCraftableConsumed?.Invoke();
    }
}
