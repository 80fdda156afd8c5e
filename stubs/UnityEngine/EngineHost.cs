// Stand-in for Unity's player loop and object life cycle: frames, messages (Awake/OnEnable/Start/Update/...), deferred destroys, boot and reset.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameSeconds = 1f / 30f;

        private static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<ScriptableObject> _scriptableObjects = new List<ScriptableObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> _endOfFrameDestroys = new List<Object>();
        private static readonly List<(Object obj, float time)> _timedDestroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<Task> _webRequests = new List<Task>();
        private static FrameSyncContext _syncContext;
        private static int _mainThreadId;
        private static bool _quitRequested;

        public static bool Quitting { get; private set; }

        // ---- public API ----

        public static void RegisterScene(string scenePath, Action build)
        {
            _sceneBuilders[scenePath] = build;
        }

        internal static Action BuilderFor(string scenePath)
        {
            return scenePath != null && _sceneBuilders.TryGetValue(scenePath, out Action build) ? build : null;
        }

        public static void Boot(string dataPath, string persistentDataPath)
        {
            Reset();
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            if (!string.IsNullOrEmpty(persistentDataPath))
            {
                Directory.CreateDirectory(persistentDataPath);
            }
            SceneManager.ReadBuildSettings();
            QualitySettings.Read();
            RunInitializers(RuntimeInitializeLoadType.SubsystemRegistration);
            RunInitializers(RuntimeInitializeLoadType.AfterAssembliesLoaded);
            RunInitializers(RuntimeInitializeLoadType.BeforeSplashScreen);
            SceneManager.LoadFirstScene(() => RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad));
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
            Frame();
            // The started player has the focus.
            Focus(true);
        }

        /// <summary>
        /// Each frame here advances simulated time by the fixed FrameSeconds and sends only Start,
        /// Update and LateUpdate, with coroutines resumed between the last two. Unity's frames vary
        /// in length and also run FixedUpdate and the physics step, which this stub never sends.
        /// </summary>
        public static void Frame()
        {
            if (Quitting)
            {
                return;
            }
            InstallSyncContext();
            Time.Advance(FrameSeconds);
            _syncContext.Drain();
            Networking.UnityWebRequest.CompletePending();

            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._onEnableSent && !mb._started && !mb._destroyed)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._onEnableSent && mb._started && !mb._destroyed)
                {
                    Send(mb, "Update");
                }
            }
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                coroutine.Tick();
            }
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._onEnableSent && mb._started && !mb._destroyed)
                {
                    Send(mb, "LateUpdate");
                }
            }

            SceneManager.ProcessOperations();
            RunDestroys();
            if (_quitRequested)
            {
                DoQuit();
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !Quitting; i++)
            {
                Frame();
            }
        }

        // Frames until that much unscaled simulated time has passed.
        public static void RunSeconds(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameSeconds * 0.5f;
            while (Time.unscaledTime < end && !Quitting)
            {
                Frame();
            }
        }

        public static void Focus(bool focused)
        {
            Application.isFocused = focused;
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._awoken && !mb._destroyed && mb._gameObject.activeInHierarchy)
                {
                    SendMessageTo(mb, "OnApplicationFocus", focused);
                }
            }
        }

        // Like Unity's domain reload on entering play mode: every object gone, stand-in state cleared,
        // the static fields of the game's types back to their initial values. Scene registrations stay.
        public static void Reset()
        {
            foreach (GameObject go in _gameObjects.ToArray())
            {
                go._destroyed = true;
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                }
            }
            foreach (ScriptableObject so in _scriptableObjects)
            {
                so._destroyed = true;
            }
            _gameObjects.Clear();
            _scriptableObjects.Clear();
            _behaviours.Clear();
            _endOfFrameDestroys.Clear();
            _timedDestroys.Clear();
            _coroutines.Clear();
            lock (_webRequests)
            {
                _webRequests.Clear();
            }
            Networking.UnityWebRequest.ResetState();
            Quitting = false;
            _quitRequested = false;

            SceneManager.ResetState();
            Time.ResetState();
            Random.ResetState();
            Application.ResetState();
            PlayerPrefs.ResetState();
            Screen.ResetState();
            QualitySettings.ResetState();
            Graphics.activeTier = Rendering.GraphicsTier.Tier3;
            AudioListener.ResetState();
            StandInSerializer.ResetState();
            ResetGameStatics();

            _syncContext = new FrameSyncContext();
            InstallSyncContext();
        }

        // ---- statics of the game's types ----

        private static readonly string[] _ownNamespaces =
        {
            "UnityEngine", "UnityEngine.SceneManagement", "UnityEngine.Events", "UnityEngine.Serialization", "UnityEngine.Assertions",
            "UnityEngine.AI", "UnityEngine.Networking", "UnityEngine.Rendering", "UnityEngine.Rendering.PostProcessing", "UnityEngine.Rendering.Universal"
        };

        /// <summary>
        /// Only the statics of types in this assembly outside the stub's own namespaces are cleared
        /// and re-initialized; the stub's UnityEngine state is reset by the ResetState calls in
        /// Reset instead. Unity's domain reload reinitializes the statics of every loaded script
        /// assembly.
        /// </summary>
        private static void ResetGameStatics()
        {
            Assembly game = typeof(EngineHost).Assembly;
            Type[] types;
            try
            {
                types = game.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            HashSet<Type> toReset = new HashSet<Type>();
            foreach (Type type in types)
            {
                for (Type t = type; t != null && t.Assembly == game; t = t.BaseType)
                {
                    if (t.IsGenericTypeDefinition || t.ContainsGenericParameters || _ownNamespaces.Contains(t.Namespace) || t.IsInterface || t.IsEnum
                        || t.IsDefined(typeof(CompilerGeneratedAttribute), false) || t.Name.Contains('<'))
                    {
                        continue;
                    }
                    toReset.Add(t);
                }
            }
            foreach (Type type in toReset)
            {
                FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsLiteral).ToArray();
                if (fields.Length == 0)
                {
                    continue;
                }
                foreach (FieldInfo field in fields)
                {
                    if (field.IsInitOnly)
                    {
                        continue;
                    }
                    try
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                    catch
                    {
                    }
                }
                RerunTypeInitializer(type);
            }
        }

        // ConstructorInfo.Invoke does not run a type initializer twice; a call from emitted code does.
        private static void RerunTypeInitializer(Type type)
        {
            ConstructorInfo initializer = type.TypeInitializer;
            if (initializer == null)
            {
                return;
            }
            try
            {
                DynamicMethod rerun = new DynamicMethod("Rerun" + type.Name, null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, initializer);
                il.Emit(OpCodes.Ret);
                ((Action)rerun.CreateDelegate(typeof(Action)))();
            }
            catch (Exception e)
            {
                Debug.LogWarning($"Reset of {type.FullName}'s static fields: {(e.InnerException ?? e).Message}");
            }
        }

        // ---- initializers ----

        private static void RunInitializers(RuntimeInitializeLoadType loadType)
        {
            Assembly game = typeof(EngineHost).Assembly;
            Type[] types;
            try
            {
                types = game.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type type in types)
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attribute != null && attribute.loadType == loadType && method.GetParameters().Length == 0)
                    {
                        Invoke(method, null, null);
                    }
                }
            }
        }

        // ---- sync context ----

        private sealed class FrameSyncContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                _queue.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread.ManagedThreadId == _mainThreadId)
                {
                    d(state);
                    return;
                }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    _queue.Enqueue((s => { try { d(s); } finally { done.Set(); } }, state));
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public void Drain()
            {
                int count = _queue.Count;
                while (count-- > 0 && _queue.TryDequeue(out (SendOrPostCallback callback, object state) item))
                {
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        private static void InstallSyncContext()
        {
            if (_syncContext == null)
            {
                _syncContext = new FrameSyncContext();
            }
            if (SynchronizationContext.Current != _syncContext)
            {
                _mainThreadId = Thread.CurrentThread.ManagedThreadId;
                SynchronizationContext.SetSynchronizationContext(_syncContext);
            }
        }

        // ---- registries ----

        internal static void RegisterGameObject(GameObject go)
        {
            _gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            return _gameObjects.Where(go => !go._destroyed).ToArray();
        }

        internal static void RegisterScriptableObject(ScriptableObject so, bool sendMessages)
        {
            _scriptableObjects.Add(so);
            if (sendMessages)
            {
                SendAny(so, "Awake");
                SendAny(so, "OnEnable");
            }
        }

        internal static IEnumerable<ScriptableObject> LiveScriptableObjects()
        {
            return _scriptableObjects.Where(so => !so._destroyed).ToArray();
        }

        internal static SceneData SceneForNewObjects()
        {
            return SceneManager.SceneForNewObjects();
        }

        // ---- life cycle ----

        internal static void OnComponentAdded(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                _behaviours.Add(mb);
                if (mb._gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Send(mb, "Awake");
            }
            if (mb._enabled && !mb._onEnableSent && !mb._destroyed && mb._gameObject.activeInHierarchy)
            {
                mb._onEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed && go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    ActivateTree(child._gameObject);
                }
            }
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    DeactivateTree(child._gameObject);
                }
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb._onEnableSent)
                    {
                        mb._onEnableSent = false;
                        Send(mb, "OnDisable");
                    }
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void RefreshEnabled(MonoBehaviour mb)
        {
            if (mb._destroyed || mb._gameObject == null || !mb._awoken)
            {
                return;
            }
            bool run = mb._enabled && mb._gameObject.activeInHierarchy;
            if (run && !mb._onEnableSent)
            {
                mb._onEnableSent = true;
                Send(mb, "OnEnable");
            }
            else if (!run && mb._onEnableSent)
            {
                mb._onEnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                _timedDestroys.Add((obj, Time.time + t));
                return;
            }
            if (!obj._destroyQueued)
            {
                obj._destroyQueued = true;
                _endOfFrameDestroys.Add(obj);
            }
        }

        private static void RunDestroys()
        {
            for (int i = _timedDestroys.Count - 1; i >= 0; i--)
            {
                if (_timedDestroys[i].time <= Time.time)
                {
                    Object due = _timedDestroys[i].obj;
                    _timedDestroys.RemoveAt(i);
                    QueueDestroy(due, 0f);
                }
            }
            while (_endOfFrameDestroys.Count > 0)
            {
                Object[] batch = _endOfFrameDestroys.ToArray();
                _endOfFrameDestroys.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform transform:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    obj._destroyQueued = false;
                    break;
                case Component component:
                    DestroyComponent(component);
                    component._gameObject._components.Remove(component);
                    break;
                case ScriptableObject so:
                    SendAny(so, "OnDisable");
                    SendAny(so, "OnDestroy");
                    so._destroyed = true;
                    _scriptableObjects.Remove(so);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                if (mb._onEnableSent)
                {
                    mb._onEnableSent = false;
                    Send(mb, "OnDisable");
                }
                mb.StopAllCoroutines();
                if (mb._awoken)
                {
                    Send(mb, "OnDestroy");
                }
                _behaviours.Remove(mb);
            }
            component._destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = go.SelfAndDescendants(true).ToList();
            if (go.activeInHierarchy)
            {
                DeactivateTree(go);
            }
            foreach (GameObject member in tree)
            {
                foreach (Component c in member._components.ToArray())
                {
                    if (!c._destroyed)
                    {
                        DestroyComponent(c);
                    }
                }
                member._destroyed = true;
            }
            Transform parent = go.transform._parent;
            if (parent is not null)
            {
                parent._children.Remove(go.transform);
            }
            foreach (GameObject member in tree)
            {
                _gameObjects.Remove(member);
            }
        }

        // ---- quit ----

        internal static void RequestQuit()
        {
            _quitRequested = true;
        }

        private static void DoQuit()
        {
            if (Quitting)
            {
                return;
            }
            _quitRequested = false;
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._awoken && !mb._destroyed && mb._gameObject.activeInHierarchy)
                {
                    Send(mb, "OnApplicationQuit");
                }
            }
            Application.RaiseQuitting();
            Quitting = true;
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go._destroyed && go.transform._parent is null)
                {
                    DestroyNow(go);
                }
            }
            Task[] pending;
            lock (_webRequests)
            {
                pending = _webRequests.ToArray();
            }
            try
            {
                Task.WaitAll(pending, TimeSpan.FromSeconds(5));
            }
            catch
            {
            }
        }

        // ---- messages ----

        // The method of that name declared by the most derived class (private ones too).
        internal static MethodInfo FindMessage(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            if (_messages.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                if (found != null)
                {
                    break;
                }
            }
            _messages[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo method = FindMessage(mb.GetType(), message, 0);
            if (method != null)
            {
                Invoke(method, mb, null);
            }
        }

        internal static void SendAny(Object target, string message)
        {
            MethodInfo method = FindMessage(target.GetType(), message, 0);
            if (method != null)
            {
                Invoke(method, target, null);
            }
        }

        internal static void SendMessageTo(MonoBehaviour mb, string message, object value)
        {
            MethodInfo method = FindMessage(mb.GetType(), message, 1) ?? FindMessage(mb.GetType(), message, 0);
            if (method != null)
            {
                Invoke(method, mb, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }

        private static void Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
