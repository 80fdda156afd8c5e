// Stand-in for GameCreator's cameras: TCamera/MainCamera following the current ShotCamera, transitions between shots, look-at shot types, burst shakes (plain).
using System;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.Cameras
{
    [Serializable]
    public abstract class TShotType
    {
    }

    [Serializable]
    public class ShotTypeFixed : TShotType
    {
    }

    [Serializable]
    public class ShotSystemLook
    {
        [SerializeField] private GameObject m_Target;

        public GameObject Target
        {
            get => m_Target;
            set => m_Target = value;
        }
    }

    [Serializable]
    public abstract class TShotTypeLook : TShotType
    {
        [SerializeField] private ShotSystemLook m_Look = new ShotSystemLook();

        public ShotSystemLook Look => m_Look ??= new ShotSystemLook();
    }

    // A shot that stays where it is and looks at its target.
    [Serializable]
    public class ShotTypeLook : TShotTypeLook
    {
    }

    // Where the camera stands (this transform) and how it looks (its shot type).
    public class ShotCamera : MonoBehaviour
    {
        [SerializeReference] private TShotType m_ShotType = new ShotTypeFixed();

        public TShotType ShotType => m_ShotType;

        public Quaternion LookRotation(Vector3 from)
        {
            if (m_ShotType is TShotTypeLook look && look.Look.Target != null)
            {
                Vector3 direction = look.Look.Target.transform.position - from;
                if (direction.sqrMagnitude > 0.000001f)
                {
                    return Quaternion.LookRotation(direction);
                }
            }
            return transform.rotation;
        }
    }

    public class ShakeEffect
    {
        public static ShakeEffect Create => new ShakeEffect();
    }

    public class CameraTransition
    {
        private readonly TCamera _camera;
        private Vector3 _fromPosition;
        private Quaternion _fromRotation;
        private float _start;
        private float _duration;
        private Easing.Type _easing;

        internal CameraTransition(TCamera camera, ShotCamera initial)
        {
            _camera = camera;
            CurrentShotCamera = initial;
        }

        public ShotCamera CurrentShotCamera { get; private set; }

        public void ChangeToShot(ShotCamera shot, float duration, Easing.Type easing)
        {
            if (shot == null)
            {
                return;
            }
            _fromPosition = _camera.transform.position;
            _fromRotation = _camera.transform.rotation;
            _start = Time.unscaledTime;
            _duration = Mathf.Max(0f, duration);
            _easing = easing;
            CurrentShotCamera = shot;
            Update();
        }

        internal void Update()
        {
            ShotCamera shot = CurrentShotCamera;
            if (shot == null)
            {
                return;
            }
            Vector3 position = shot.transform.position;
            Quaternion rotation = shot.LookRotation(position);
            float t = _duration <= 0f ? 1f : Easing.Get(_easing, (Time.unscaledTime - _start) / _duration);
            _camera.transform.position = Vector3.Lerp(_fromPosition, position, t);
            _camera.transform.rotation = Quaternion.Slerp(_fromRotation, rotation, t);
        }
    }

    public class TCamera : MonoBehaviour
    {
        [SerializeField] private ShotCamera m_Shot;

        private CameraTransition _transition;

        public CameraTransition Transition => _transition ??= new CameraTransition(this, m_Shot);

        /// <summary>
        /// Does nothing in this stub, while GameCreator's camera shakes after the given delay for
        /// the given duration.
        /// </summary>
        public void AddBurstShake(float delay, float duration, ShakeEffect shakeEffect)
        {
        }

        protected virtual void LateUpdate()
        {
            Transition.Update();
        }
    }

    public class MainCamera : TCamera
    {
        protected virtual void Awake()
        {
            ShortcutMainCamera.Change(gameObject);
        }
    }
}
