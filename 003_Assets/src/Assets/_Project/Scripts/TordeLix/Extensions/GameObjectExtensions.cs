using UnityEngine;

namespace TordeLix.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The component of the game object, added when it has none
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            if (gameObject.TryGetComponent(out T component))
            {
                return component;
            }

            return gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Enables or disables the behaviour if the game object has it
        /// </summary>
        /// <returns>true if the game object has the behaviour</returns>
        public static bool TrySetActiveComponent<T>(this GameObject gameObject, bool active) where T : Behaviour
        {
            if (!gameObject.TryGetComponent(out T component))
            {
                return false;
            }

            component.enabled = active;
            return true;
        }
    }
}
