// Stand-in for GameCreator's Character: plain motion (move to a location/marker/transform, follow a target) over frames, drivers, states and the animator.
using System;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.Characters
{
    public interface IUnitDriver
    {
        Vector3 WorldMoveDirection { get; }
    }

    [Serializable]
    public abstract class TUnitDriver : IUnitDriver
    {
        public Vector3 WorldMoveDirection { get; internal set; }
    }

    [Serializable]
    public class UnitDriverController : TUnitDriver
    {
    }

    /// <summary>
    /// Empty in this stub, so a character given this driver still has its transform moved directly
    /// by CharacterMotion; GameCreator's navmesh driver moves the character with a NavMeshAgent.
    /// </summary>
    [Serializable]
    public class UnitDriverNavmesh : TUnitDriver
    {
    }

    public class CharacterKernel
    {
        private IUnitDriver _driver = new UnitDriverController();

        public IUnitDriver Driver => _driver;

        public void ChangeDriver(Character character, IUnitDriver driver)
        {
            _driver = driver ?? new UnitDriverController();
        }
    }

    // Moves the character's transform: at LinearSpeed, but never taking longer than about a second for a move.
    public class CharacterMotion
    {
        private const float LONGEST_MOVE = 1f;

        private readonly Character _character;

        private Func<Vector3> _destination;
        private float _stopDistance;
        private float _moveSpeed;
        private Action<Character, bool> _onFinish;

        private Transform _follow;
        private float _followMin;
        private float _followMax;
        private bool _catchingUp;

        private Vector3? _transient;

        internal CharacterMotion(Character character)
        {
            _character = character;
        }

        public float LinearSpeed { get; set; } = 4f;
        /// <summary>
        /// Acceleration is never read here: motion starts and stops at full speed and moves the
        /// transform with no collision or gravity, whereas GameCreator moves the character through
        /// its unit driver.
        /// </summary>
        public float Acceleration { get; set; } = 10f;

        public void MoveToLocation(Location location, float stopDistance, Action<Character, bool> onFinish = null)
        {
            Vector3 position = location.GetPosition(_character.gameObject);
            Move(() => position, stopDistance, onFinish);
        }

        public void MoveToMarker(Marker marker, float stopDistance, Action<Character, bool> onFinish = null)
        {
            if (marker == null)
            {
                onFinish?.Invoke(_character, false);
                return;
            }
            Transform target = marker.transform;
            Move(() => target.position, stopDistance, onFinish);
        }

        public void MoveToTransform(Transform transform, float stopDistance = 0f, Action<Character, bool> onFinish = null)
        {
            if (transform == null)
            {
                onFinish?.Invoke(_character, false);
                return;
            }
            Move(() => transform.position, stopDistance, onFinish);
        }

        public void StartFollowingTarget(Transform target, float minRadius, float maxRadius)
        {
            Cancel();
            _follow = target;
            _followMin = minRadius;
            _followMax = maxRadius;
            _catchingUp = false;
        }

        public void StopFollowingTarget()
        {
            _follow = null;
        }

        // A step in that direction on the next frame.
        public void SetMotionTransient(Vector3 direction)
        {
            _transient = direction;
        }

        private void Move(Func<Vector3> destination, float stopDistance, Action<Character, bool> onFinish)
        {
            Cancel();
            _follow = null;
            _destination = destination;
            _stopDistance = Mathf.Max(0f, stopDistance);
            _onFinish = onFinish;
            _moveSpeed = Mathf.Max(LinearSpeed, Distance(destination()) / LONGEST_MOVE);
        }

        private void Cancel()
        {
            if (_destination == null)
            {
                return;
            }
            Action<Character, bool> onFinish = _onFinish;
            _destination = null;
            _onFinish = null;
            onFinish?.Invoke(_character, false);
        }

        private float Distance(Vector3 point)
        {
            Vector3 delta = point - _character.transform.position;
            delta.y = 0f;
            return delta.magnitude;
        }

        internal void Update(float deltaTime)
        {
            Transform transform = _character.transform;
            if (_destination != null)
            {
                Vector3 target = _destination();
                if (Step(transform, target, _stopDistance, _moveSpeed * deltaTime))
                {
                    Action<Character, bool> onFinish = _onFinish;
                    _destination = null;
                    _onFinish = null;
                    onFinish?.Invoke(_character, true);
                }
            }
            else if (_follow != null)
            {
                float distance = Distance(_follow.position);
                if (distance > _followMax && !_catchingUp)
                {
                    _catchingUp = true;
                    _moveSpeed = Mathf.Max(LinearSpeed, distance / LONGEST_MOVE);
                }
                if (_catchingUp && Step(transform, _follow.position, _followMin, _moveSpeed * deltaTime))
                {
                    _catchingUp = false;
                }
            }

            if (_transient.HasValue)
            {
                Vector3 direction = _transient.Value;
                _transient = null;
                transform.position += direction * (LinearSpeed * deltaTime);
                Face(transform, direction);
            }
        }

        // One step towards the point (measured on the ground plane); true when within the stop distance.
        private bool Step(Transform transform, Vector3 target, float stopDistance, float step)
        {
            Vector3 delta = target - transform.position;
            Vector3 flat = new Vector3(delta.x, 0f, delta.z);
            float distance = flat.magnitude;
            if (distance <= stopDistance + 0.001f)
            {
                return true;
            }
            Face(transform, flat);
            float travel = Mathf.Min(step, distance - stopDistance);
            // on the ground: the height stays as it is
            transform.position += flat.normalized * travel;
            return distance - travel <= stopDistance + 0.001f;
        }

        private static void Face(Transform transform, Vector3 direction)
        {
            direction.y = 0f;
            if (direction.sqrMagnitude > 0.000001f)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
        }
    }

    public enum BlendMode
    {
        Blend,
        Additive,
        Override
    }

    public class StateAnimation : ScriptableObject
    {
    }

    public class StateData
    {
        public StateData(StateAnimation state)
        {
            State = state;
        }

        public StateAnimation State { get; }

        public bool IsValid(Character character) => State != null && character != null;
    }

    public readonly struct ConfigState
    {
        public ConfigState(float delayTimeIn, float fadeTimeIn, float fadeTimeOut, float transitionTime, float normalizedTime)
        {
            DelayTimeIn = delayTimeIn;
            FadeTimeIn = fadeTimeIn;
            FadeTimeOut = fadeTimeOut;
            TransitionTime = transitionTime;
            NormalizedTime = normalizedTime;
        }

        public float DelayTimeIn { get; }
        public float FadeTimeIn { get; }
        public float FadeTimeOut { get; }
        public float TransitionTime { get; }
        public float NormalizedTime { get; }
    }

    // The state playing on each layer (a mood, talking...).
    public class CharacterStates
    {
        private readonly Dictionary<int, StateAnimation> _layers = new Dictionary<int, StateAnimation>();

        /// <summary>
        /// The blend mode and the config's delay, fades and transition are ignored, and the
        /// animator is not touched: the state counts as playing at once and only the last one per
        /// layer is kept, whereas GameCreator blends and fades the state in on the animator.
        /// </summary>
        public void SetState(StateData data, int layer, BlendMode blend, ConfigState config)
        {
            if (data?.State != null)
            {
                _layers[layer] = data.State;
            }
        }

        /// <summary>
        /// fadeIn and fadeOut are ignored and the layer is cleared at once; GameCreator fades the
        /// state out over the given time.
        /// </summary>
        public void Stop(int layer, float fadeIn, float fadeOut)
        {
            _layers.Remove(layer);
        }

        public StateAnimation GetState(int layer) => _layers.TryGetValue(layer, out StateAnimation state) ? state : null;
    }

    public class CharacterAnimim
    {
        private readonly Character _character;

        internal CharacterAnimim(Character character)
        {
            _character = character;
        }

        // The model's animator (one is added when the character has none).
        public Animator Animator
        {
            get
            {
                Animator animator = _character.GetComponentInChildren<Animator>(true);
                return animator != null ? animator : _character.gameObject.AddComponent<Animator>();
            }
        }
    }

    public class Character : MonoBehaviour
    {
        [SerializeField] private bool m_IsPlayer;

        private CharacterKernel _kernel;
        private CharacterMotion _motion;
        private CharacterStates _states;
        private CharacterAnimim _animim;

        public bool IsPlayer => m_IsPlayer;

        public CharacterKernel Kernel => _kernel ??= new CharacterKernel();
        public IUnitDriver Driver => Kernel.Driver;
        public CharacterMotion Motion => _motion ??= new CharacterMotion(this);
        public CharacterStates States => _states ??= new CharacterStates();
        public CharacterAnimim Animim => _animim ??= new CharacterAnimim(this);

        protected virtual void Awake()
        {
            if (m_IsPlayer)
            {
                ShortcutPlayer.Change(gameObject);
            }
        }

        protected virtual void Update()
        {
            Vector3 before = transform.position;
            float deltaTime = Time.deltaTime;
            Motion.Update(deltaTime);
            if (Driver is TUnitDriver driver)
            {
                driver.WorldMoveDirection = deltaTime > 0f ? (transform.position - before) / deltaTime : Vector3.zero;
            }
        }
    }
}
