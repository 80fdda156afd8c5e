/*
 * Registers itself with ShortcutDefaultCamera on Awake, so other code can reach its assigned
 * default shot camera and no-clip shot camera.
 */
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace SydaNex.Camera
{
    public class DefaultCamera : MonoBehaviour
    {
        [SerializeField] private ShotCamera _defCamera;
        [SerializeField] private ShotCamera _defCameraNoClip;
        private void Awake()
        {
            ShortcutDefaultCamera.Change(this);
        }

        public ShotCamera ShotCamera => _defCamera;

        public ShotCamera ShotCameraNoClip => _defCameraNoClip;
    }
}
