// Stand-in for Unity's SceneManagement: build settings from BuildSettings.json, single/additive loads laid out by host builders, scene events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        private static int _nextHandle;

        public readonly int handle = ++_nextHandle;
        public string name;
        public string path;
        public int buildIndex;
        public bool isLoaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name => _data?.name;
        public string path => _data?.path;
        public int buildIndex => _data?.buildIndex ?? -1;
        public bool isLoaded => _data != null && _data.isLoaded;
        public int handle => _data?.handle ?? 0;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        private sealed class Operation
        {
            public int buildIndex;
            public LoadSceneMode mode;
            public AsyncOperation async;
            public int queuedFrame;
        }

        private static readonly List<string> _buildScenes = new List<string>();
        private static readonly List<SceneData> _loaded = new List<SceneData>();
        private static readonly List<Operation> _operations = new List<Operation>();
        private static SceneData _active;
        private static SceneData _building;
        private static SceneData _dontDestroy;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData DontDestroyScene => _dontDestroy;

        internal static IReadOnlyList<string> BuildScenes => _buildScenes;

        internal static void ResetState()
        {
            _buildScenes.Clear();
            _loaded.Clear();
            _operations.Clear();
            _active = new SceneData { name = "", path = "", buildIndex = -1, isLoaded = true };
            _building = null;
            _dontDestroy = new SceneData { name = "DontDestroyOnLoad", path = "", buildIndex = -1, isLoaded = true };
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static void ReadBuildSettings()
        {
            _buildScenes.Clear();
            // Build-scene paths come from the "scenes" array of BuildSettings.json under
            // Application.dataPath, unlike Unity, which uses the scene list baked into the player.
            // A missing file only logs a warning and leaves the list empty. With an empty list,
            // every LoadScene call fails with a logged error, and LoadFirstScene just runs its
            // callback.
            string file = Path.Combine(Application.dataPath ?? "", "BuildSettings.json");
            if (!File.Exists(file))
            {
                Debug.LogWarning("No build settings: " + file);
                return;
            }
            JObject json = JObject.Parse(File.ReadAllText(file));
            foreach (JToken scene in json["scenes"] ?? new JArray())
            {
                _buildScenes.Add((string)scene);
            }
        }

        internal static SceneData SceneForNewObjects()
        {
            return _building ?? _active;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(_loaded.FirstOrDefault(s => s.name == name || s.path == name));
        }

        // ---- loading ----

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Queue(sceneBuildIndex, mode, null);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(IndexOf(sceneName), mode, null);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Queue(sceneBuildIndex, mode, new AsyncOperation());
        }

        // A build-settings scene by name or path (with or without "Assets/" and ".unity").
        private static int IndexOf(string sceneName)
        {
            int index = SceneUtility.GetBuildIndexByScenePath(sceneName);
            if (index < 0 && sceneName != null)
            {
                index = _buildScenes.FindIndex(p => string.Equals(Path.GetFileNameWithoutExtension(p), sceneName, StringComparison.OrdinalIgnoreCase));
            }
            return index;
        }

        private static AsyncOperation Queue(int buildIndex, LoadSceneMode mode, AsyncOperation async)
        {
            if (buildIndex < 0 || buildIndex >= _buildScenes.Count)
            {
                Debug.LogError($"Scene with build index {buildIndex} couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            _operations.Add(new Operation { buildIndex = buildIndex, mode = mode, async = async, queuedFrame = Time.frameCount });
            return async;
        }

        // End of frame: the first queued load advances; a sync load completes at the end of the frame it was asked in,
        // an async one is ready (progress 0.9) a frame later and activates when allowed.
        internal static void ProcessOperations()
        {
            while (_operations.Count > 0)
            {
                Operation op = _operations[0];
                if (op.async != null)
                {
                    if (op.queuedFrame == Time.frameCount && op.async.progress < 0.9f)
                    {
                        // Progress is set to the fixed value 0.5 for the frame the load was queued
                        // in and then jumps to 0.9. Unity instead reports the real loading
                        // progress as it goes.
                        op.async.progress = 0.5f;
                        return;
                    }
                    op.async.progress = 0.9f;
                    if (!op.async.allowSceneActivation)
                    {
                        return;
                    }
                }
                _operations.RemoveAt(0);
                Load(op.buildIndex, op.mode, null);
                op.async?.Complete();
            }
        }

        internal static void LoadFirstScene(Action beforeBuild)
        {
            if (_buildScenes.Count == 0)
            {
                beforeBuild();
                return;
            }
            Load(0, LoadSceneMode.Single, beforeBuild);
        }

        private static void Load(int buildIndex, LoadSceneMode mode, Action beforeBuild)
        {
            string path = _buildScenes[buildIndex];
            Scene oldActive = new Scene(_active);
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in _loaded.ToArray())
                {
                    Unload(old);
                }
                if (_active != null && !_loaded.Contains(_active))
                {
                    DestroyRoots(_active);
                }
            }
            SceneData scene = new SceneData { name = Path.GetFileNameWithoutExtension(path), path = path, buildIndex = buildIndex, isLoaded = true };
            _loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                _active = scene;
            }
            SceneData previous = _building;
            _building = scene;
            try
            {
                beforeBuild?.Invoke();
                // Scene content comes from a builder that the host registered for the scene path,
                // not from reading a scene file as Unity does. A path with no builder still loads,
                // becomes active in Single mode and raises sceneLoaded, but it is left empty apart
                // from whatever beforeBuild creates.
                Action build = EngineHost.BuilderFor(path);
                if (build == null)
                {
                    Debug.LogWarning("No layout registered for scene " + path);
                }
                build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                _building = previous;
            }
            if (mode == LoadSceneMode.Single && oldActive._data != null && oldActive._data.buildIndex >= 0)
            {
                Invoke(() => activeSceneChanged?.Invoke(oldActive, new Scene(scene)));
            }
            Invoke(() => sceneLoaded?.Invoke(new Scene(scene), mode));
        }

        private static void DestroyRoots(SceneData scene)
        {
            foreach (GameObject go in EngineHost.LiveGameObjects())
            {
                if (!go._destroyed && go.transform._parent is null && go._scene == scene)
                {
                    EngineHost.DestroyNow(go);
                }
            }
        }

        private static void Unload(SceneData scene)
        {
            DestroyRoots(scene);
            scene.isLoaded = false;
            _loaded.Remove(scene);
            Invoke(() => sceneUnloaded?.Invoke(new Scene(scene)));
        }

        private static void Invoke(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static class SceneUtility
    {
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            if (string.IsNullOrEmpty(scenePath))
            {
                return -1;
            }
            IReadOnlyList<string> scenes = SceneManager.BuildScenes;
            for (int i = 0; i < scenes.Count; i++)
            {
                if (string.Equals(Normalize(scenes[i]), Normalize(scenePath), StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static string Normalize(string path)
        {
            path = path.Replace('\\', '/');
            if (path.StartsWith("Assets/", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring("Assets/".Length);
            }
            if (path.EndsWith(".unity", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(0, path.Length - ".unity".Length);
            }
            return path;
        }
    }
}
