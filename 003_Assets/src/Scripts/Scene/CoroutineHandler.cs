using System.Collections;
using UnityEngine;

namespace SydaNex.Scene
{
    public class CoroutineHandler : MonoBehaviour
    {
        private static CoroutineHandler _instance;

        public static CoroutineHandler Instance
        {
            get
            {
                // The host object is created on first access. Unity's null check also treats a
                // destroyed instance as null, so a new host is made. Nothing here keeps the host
                // across scene loads.
                if (_instance == null)
                {
                    // Create a new GameObject to hold the CoroutineHandler if it doesn't exist
                    GameObject handlerObject = new GameObject("CoroutineHandler");
                    _instance = handlerObject.AddComponent<CoroutineHandler>();
                }
                return _instance;
            }
        }

        // Static method to start a coroutine
        public static Coroutine StartStaticCoroutine(IEnumerator coroutine)
        {
            // A null routine returns null without creating the host.
            if (coroutine == null)
            {
                return null;
            }

            // Use the Instance's StartCoroutine method to begin the coroutine
            return Instance.StartCoroutine(coroutine);
        }
    }
}
