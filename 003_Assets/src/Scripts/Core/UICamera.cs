/*
 * Caches the required Camera component in Awake; Camera returns null when read before Awake has
 * run.
 */
using UnityEngine;

namespace SydaNex.AR.Core
{
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class UICamera : MonoBehaviour
    {
        private UnityEngine.Camera _camera;

        public UnityEngine.Camera Camera { get { return _camera; } }

        private void Awake()
        {
            _camera = GetComponent<UnityEngine.Camera>();
        }
    }
}
