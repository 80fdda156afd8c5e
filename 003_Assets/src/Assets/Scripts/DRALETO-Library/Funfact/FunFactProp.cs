using System;
using GameCreator.Runtime.VisualScripting;
using TordeLix.ScriptableObjects;
using UnityEngine;
using Marker = GameCreator.Runtime.Common.Marker;

namespace SydaNex.Funfact
{
    /// <summary>
    /// A green secret in the world: a fun fact the player finds by interacting with it
    /// </summary>
    public class FunFactProp : MonoBehaviour
    {
        [SerializeField] private FunFact _funFact;
        [SerializeField] private Trigger _onInteract;
        [SerializeField] private Marker _marker;

        private bool _completed;

        public static event Action<FunFactProp> EventAnyFunFactConfigured;
        public static event Action<FunFactProp> EventAnyFunFactConsumed;
        public static event Action<FunFactProp> EventAnyFunFactFirstTimeConsumed;

        public FunFact FunFact => _funFact;
        public Trigger OnInteract => _onInteract;
        public Marker Marker => _marker;

        /// <summary>
        /// Consumed at least once (restored by its memory after a load)
        /// </summary>
        public bool Completed
        {
            get => _completed;
            set => _completed = value;
        }

        private void Start()
        {
            if (_funFact == null)
            {
                Printer.Warning(gameObject, "Fun fact prop without a fun fact, will not configure it");
                return;
            }

            if (!_completed)
            {
                EventAnyFunFactConfigured?.Invoke(this);
            }
        }

        /// <summary>
        /// Called by its interaction when the player (or a sidekick for the player) consumes the fun fact
        /// </summary>
        public void Consume(GameObject interactor)
        {
            Printer.Info(gameObject, $"Fun fact {_funFact?.Id} consumed by {(interactor != null ? interactor.name : "nobody")}");
            EventAnyFunFactConsumed?.Invoke(this);

            if (_completed)
            {
                return;
            }

            _completed = true;
            EventAnyFunFactFirstTimeConsumed?.Invoke(this);
        }
    }
}
