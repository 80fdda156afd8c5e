using System.Linq;
using UnityEngine;

namespace SydaNex.Funfact
{
    /// <summary>
    /// Groups the fun fact props below it; completed when all of them were consumed (restored by its memory after a load)
    /// </summary>
    public class FunFactManager : MonoBehaviour
    {
        private bool _completed;

        public bool Completed
        {
            get => _completed;
            set => _completed = value;
        }

        private void OnEnable()
        {
            FunFactProp.EventAnyFunFactFirstTimeConsumed += OnAnyFunFactFirstTimeConsumed;
        }

        private void OnDisable()
        {
            FunFactProp.EventAnyFunFactFirstTimeConsumed -= OnAnyFunFactFirstTimeConsumed;
        }

        private void OnAnyFunFactFirstTimeConsumed(FunFactProp prop)
        {
            FunFactProp[] props = GetComponentsInChildren<FunFactProp>(true);
            if (!props.Contains(prop))
            {
                return;
            }

            _completed = props.All(p => p.Completed);
            if (_completed)
            {
                Printer.Info(gameObject, "All my fun facts are found");
            }
        }
    }
}
