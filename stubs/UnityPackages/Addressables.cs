// Stand-in for Unity's Addressables and ResourceManager operations: LoadAssetAsync by address from the data files, AsyncOperationHandle.
//
// Addressables.LoadAssetAsync<T>(address) reads the asset document Application.dataPath + "/Addressables/<address>.json"
// (through StandInSerializer.LoadAsset). The load happens when the handle's WaitForCompletion is called, or else inside
// the next frame (posted to the main thread's SynchronizationContext; at once when there is none). Completed is raised
// when it finishes (at once for a subscriber that comes later); Status is Failed when the file is missing.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// A handle wraps a shared operation that runs its loader once and records Succeeded or Failed
    /// by whether the result is null. The operation then completes its Task and runs the queued
    /// Completed callbacks, and it logs any exception a callback throws. LoadAssetAsync builds such
    /// an operation for an address.
    /// </summary>
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed,
    }

    // The work behind a handle: done once, then Completed callbacks run.
    internal sealed class StandInOperation<T>
    {
        private Func<T> _load;
        private readonly List<Action<AsyncOperationHandle<T>>> _completed = new List<Action<AsyncOperationHandle<T>>>();
        private readonly TaskCompletionSource<T> _task = new TaskCompletionSource<T>();

        public AsyncOperationStatus Status { get; private set; }
        public T Result { get; private set; }
        public bool IsDone => Status != AsyncOperationStatus.None;
        public Task<T> Task => _task.Task;

        public StandInOperation(Func<T> load, bool now)
        {
            _load = load;
            if (now)
            {
                Finish();
            }
            else if (SynchronizationContext.Current != null)
            {
                SynchronizationContext.Current.Post(_ => Finish(), null);
            }
            else
            {
                Finish();
            }
        }

        public void Finish()
        {
            if (IsDone)
            {
                return;
            }
            T result = default;
            try
            {
                result = _load();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            _load = null;
            Result = result;
            Status = result != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            _task.TrySetResult(result);
            foreach (Action<AsyncOperationHandle<T>> callback in _completed.ToArray())
            {
                Call(callback);
            }
            _completed.Clear();
        }

        public void AddCompleted(Action<AsyncOperationHandle<T>> callback)
        {
            if (IsDone)
            {
                Call(callback);
            }
            else
            {
                _completed.Add(callback);
            }
        }

        public void RemoveCompleted(Action<AsyncOperationHandle<T>> callback)
        {
            _completed.Remove(callback);
        }

        private void Call(Action<AsyncOperationHandle<T>> callback)
        {
            try
            {
                callback?.Invoke(new AsyncOperationHandle<T>(this));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly StandInOperation<TObject> _operation;

        internal AsyncOperationHandle(StandInOperation<TObject> operation)
        {
            _operation = operation;
        }

        /// <summary>
        /// A default handle has no operation, so here it reports None and a default result; Unity
        /// throws for an invalid handle.
        /// </summary>
        public AsyncOperationStatus Status => _operation?.Status ?? AsyncOperationStatus.None;
        public TObject Result => _operation != null ? _operation.Result : default;
        public Task<TObject> Task => _operation?.Task;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => _operation?.AddCompleted(value);
            remove => _operation?.RemoveCompleted(value);
        }

        public TObject WaitForCompletion()
        {
            _operation?.Finish();
            return Result;
        }
    }

    public struct AsyncOperationHandle
    {
        private readonly StandInOperation<object> _operation;

        internal AsyncOperationHandle(StandInOperation<object> operation)
        {
            _operation = operation;
        }

        public object WaitForCompletion()
        {
            _operation?.Finish();
            return _operation?.Result;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string address = key?.ToString();
            return new AsyncOperationHandle<TObject>(new StandInOperation<TObject>(
                () => (TObject)StandInSerializer.LoadAsset("Addressables/" + address, typeof(TObject)), false));
        }
    }
}
