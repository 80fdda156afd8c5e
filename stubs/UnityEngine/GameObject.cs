// Stand-in for Unity's GameObject: components by type, AddComponent honouring [RequireComponent], SetActive, tags, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal SceneData _scene;
        private Transform _transform;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            _name = name;
            _scene = EngineHost.SceneForNewObjects();
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineHost.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer in this stub, whereas Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted as a tag here, and null becomes "Untagged"; Unity instead
            // throws when the tag is not defined in its tag manager.
            set { _tag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison, so an undefined tag simply gives false here,
            // whereas Unity also reports an error for a tag that is not defined.
            return _tag == tag;
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform parent = _transform._parent;
                return parent is null || parent._gameObject.activeInHierarchy;
            }
        }

        public Scene scene
        {
            get
            {
                return new Scene(_transform.root._gameObject._scene);
            }
        }

        public void SetActive(bool value)
        {
            if (_destroyed || _activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                EngineHost.ActivateTree(this);
            }
            else if (was && !now)
            {
                EngineHost.DeactivateTree(this);
            }
        }

        internal void MoveToScene(SceneData scene)
        {
            _transform.root._gameObject._scene = scene;
        }

        internal void ReplaceTransform(Transform replacement)
        {
            replacement._gameObject = this;
            _transform.CopyTo(replacement);
            _components[_components.IndexOf(_transform)] = replacement;
            _transform._destroyed = true;
            _transform = replacement;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (_destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            if (componentType == typeof(RectTransform))
            {
                if (!(_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return _transform;
            }
            if (componentType.IsAbstract || componentType.IsInterface || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError($"Cannot add component of type '{componentType.Name}': it is abstract or not a component.");
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null && !needed.IsAbstract)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component._gameObject = this;
            _components.Add(component);
            EngineHost.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && IsNull(o));
        }

        public T[] GetComponents<T>()
        {
            return ComponentsOf(typeof(T)).Cast<T>().ToArray();
        }

        internal IEnumerable<Component> ComponentsOf(Type type)
        {
            foreach (Component c in _components.ToArray())
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
        }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (Transform child in _transform._children.ToArray())
            {
                foreach (GameObject go in child._gameObject.SelfAndDescendants(includeInactive))
                {
                    yield return go;
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return SelfAndDescendants(includeInactive).SelectMany(go => go.ComponentsOf(type)).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(go => go.ComponentsOf(typeof(T))).Cast<T>().ToArray();
        }

        // ---- find ----

        // Active objects only, by name or by a path of names from a root ("Root/Child").
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            string trimmed = name.TrimStart('/');
            if (trimmed.Contains('/'))
            {
                string[] parts = trimmed.Split('/');
                foreach (GameObject root in EngineHost.LiveGameObjects())
                {
                    if (root.transform._parent is null && root._name == parts[0])
                    {
                        Transform found = root.transform.Find(string.Join("/", parts.Skip(1)));
                        if (found != null && found._gameObject.activeInHierarchy)
                        {
                            return found._gameObject;
                        }
                    }
                }
                return null;
            }
            return EngineHost.LiveGameObjects().FirstOrDefault(go => go._name == name && go.activeInHierarchy);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }
}
