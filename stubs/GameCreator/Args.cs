// Stand-in for GameCreator's Args, TimeMode, Easing, Location and Marker: the values the nodes pass around.
using System;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    public class Args
    {
        public static readonly Args EMPTY = new Args((GameObject)null);

        public Args(GameObject self)
        {
            Self = self;
            Target = self;
        }

        public Args(GameObject self, GameObject target)
        {
            Self = self;
            Target = target;
        }

        public Args(Component self) : this(self != null ? self.gameObject : null)
        {
        }

        public GameObject Self { get; }
        public GameObject Target { get; }
    }

    [Serializable]
    public class TimeMode
    {
        public enum UpdateMode
        {
            Update,
            UnscaledUpdate
        }

        [SerializeField] private UpdateMode m_UpdateTime;

        public TimeMode()
        {
        }

        public TimeMode(UpdateMode updateMode)
        {
            m_UpdateTime = updateMode;
        }

        public UpdateMode Mode => m_UpdateTime;

        public float Time => m_UpdateTime == UpdateMode.Update ? UnityEngine.Time.time : UnityEngine.Time.unscaledTime;
    }

    public static class Easing
    {
        public enum Type
        {
            Linear,
            QuadInOut
        }

        public static float Get(Type type, float t)
        {
            t = Mathf.Clamp01(t);
            if (type == Type.QuadInOut)
            {
                return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
            }
            return t;
        }
    }

    public class Location
    {
        private readonly Vector3 _position;
        private readonly Quaternion _rotation;
        private readonly Transform _transform;

        public Location(Vector3 position, Quaternion rotation)
        {
            _position = position;
            _rotation = rotation;
        }

        public Location(Transform transform)
        {
            _transform = transform;
        }

        public Vector3 GetPosition(GameObject user) => _transform != null ? _transform.position : _position;

        public Quaternion GetRotation(GameObject user) => _transform != null ? _transform.rotation : _rotation;
    }

    // A place characters move to (the sidekick walks up to a prop's marker).
    public class Marker : MonoBehaviour
    {
        [SerializeField] private float m_StopDistance = 0.5f;

        public float StopDistance => m_StopDistance;
    }
}
