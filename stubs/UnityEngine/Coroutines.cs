// Stand-in for Unity's coroutines and yield instructions: stepped once per frame by the player loop, nested enumerators, timed waits, async operations.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private float _waitUntil;
        private int _yieldFrame;

        internal bool Done { get; private set; }

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
            _stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            owner._coroutines.Add(coroutine);
            EngineHost._coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal bool Runs(IEnumerator routine)
        {
            return ReferenceEquals(_routine, routine);
        }

        internal void Stop()
        {
            Done = true;
            _stack.Clear();
            _owner._coroutines.Remove(this);
            EngineHost._coroutines.Remove(this);
        }

        /// <summary>
        /// Tick skips only a finished coroutine or one whose owner is destroyed. Unity also ends a
        /// MonoBehaviour's coroutines when its GameObject is deactivated, and this method does not
        /// check for that.
        /// </summary>
        internal void Tick()
        {
            if (Done || _owner._destroyed)
            {
                return;
            }
            if (Ready())
            {
                Step();
            }
        }

        private bool Ready()
        {
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time.time >= _waitUntil;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.Done;
                default:
                    return Time.frameCount > _yieldFrame;
            }
        }

        private void Step()
        {
            while (!Done)
            {
                if (_stack.Count == 0)
                {
                    Stop();
                    return;
                }
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (Done)
                {
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _wait = current;
                _yieldFrame = Time.frameCount;
                if (current is WaitForSeconds seconds)
                {
                    _waitUntil = Time.time + seconds._seconds;
                }
                if (current is CustomYieldInstruction custom && !custom.keepWaiting)
                {
                    // Unity still resumes such a wait on the next frame at the earliest.
                    _wait = null;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_waitUntil < 0f)
                {
                    _waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < _waitUntil;
                if (!wait)
                {
                    _waitUntil = -1f;
                }
                return wait;
            }
        }

        public override void Reset()
        {
            _waitUntil = -1f;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => _predicate();
    }

    // Done when the stand-in finishes the work (a scene load, a web request); progress 0..1.
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        /// <summary>
        /// Nothing in this stub ever adds to this field. Unity's AsyncOperation has a public
        /// completed event for handlers, which this stub lacks, so Complete finds nothing to call.
        /// </summary>
        private Action<AsyncOperation> _completed;

        public bool isDone => _isDone;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// Complete does not look at allowSceneActivation. In Unity, a scene load with it set to
        /// false stays at progress 0.9 and is not done until it is set back to true.
        /// </summary>
        internal void Complete()
        {
            if (_isDone)
            {
                return;
            }
            progress = 1f;
            _isDone = true;
            Action<AsyncOperation> handlers = _completed;
            _completed = null;
            try
            {
                handlers?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
