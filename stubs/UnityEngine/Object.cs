// Stand-in for Unity's UnityEngine.Object: names, Unity's null (destroyed == null), deferred Destroy, Instantiate (deep copy), Find*.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's base object. A component reads and writes its GameObject's name, and a
    /// destroyed object compares equal to null and converts to false. Destroy defers through
    /// EngineHost, and Instantiate hands the original to Cloner. The Find methods walk EngineHost's
    /// live GameObjects (skipping inactive ones unless asked), their undestroyed components and
    /// live ScriptableObjects, filtered by type.
    /// </summary>
    public class Object
    {
        private static int _nextInstanceId;

        internal string _name;
        internal bool _destroyed;
        internal bool _destroyQueued;
        private readonly int _instanceId = System.Threading.Interlocked.Increment(ref _nextInstanceId);

        public string name
        {
            // Reading the name of a destroyed object still returns the stored name in this stub,
            // unlike Unity, which throws MissingReferenceException.
            get
            {
                if (this is Component component && component._gameObject is not null)
                {
                    return component._gameObject._name;
                }
                return _name;
            }
            set
            {
                if (this is Component component && component._gameObject is not null)
                {
                    component._gameObject._name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public override string ToString()
        {
            return _destroyed ? "null" : $"{name} ({GetType().FullName})";
        }

        // ---- Unity's null ----

        internal static bool IsNull(Object o)
        {
            return o is null || o._destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (x is null || y is null)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other is null)
            {
                return _destroyed;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        // ---- destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Deferred: the object dies at the end of the current frame (or after t seconds of scaled time).
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineHost.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (IsNull(go))
            {
                return;
            }
            GameObject root = go.transform.root.gameObject;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            root.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        // ---- find ----

        internal static IEnumerable<Object> AllObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in EngineHost.LiveGameObjects())
                {
                    if (includeInactive || go.activeInHierarchy)
                    {
                        yield return go;
                    }
                }
                yield break;
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (GameObject go in EngineHost.LiveGameObjects())
                {
                    if (!includeInactive && !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go._components.ToArray())
                    {
                        if (!c._destroyed && type.IsInstanceOfType(c))
                        {
                            yield return c;
                        }
                    }
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (ScriptableObject so in EngineHost.LiveScriptableObjects())
                {
                    if (type.IsInstanceOfType(so))
                    {
                        yield return so;
                    }
                }
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)AllObjects(typeof(T), false).FirstOrDefault();
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)AllObjects(typeof(T), includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return AllObjects(typeof(T), false).Cast<T>().ToArray();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return AllObjects(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            return FindObjectOfType<T>(false);
        }

        public static T FindAnyObjectByType<T>() where T : Object
        {
            return FindObjectOfType<T>(false);
        }
    }
}
