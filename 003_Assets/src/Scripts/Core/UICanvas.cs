/*
 * Caches the Canvas component required on this GameObject during Awake and exposes it read-only.
 */
using UnityEngine;

namespace SydaNex.AR.Core
{
    [RequireComponent(typeof(Canvas))]
    public class UICanvas : MonoBehaviour
    {
        private Canvas _canvas;

        public Canvas Canvas { get { return _canvas; } }

        private void Awake()
        {
            _canvas = GetComponent<Canvas>();
        }
    }
}
