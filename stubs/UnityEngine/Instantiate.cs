// Stand-in for Unity's Instantiate: deep copy of a GameObject tree and its components, references inside the tree remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Type[] _engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is Component component ? component.gameObject : original as GameObject;
            if (source is null)
            {
                return CloneAsset(original);
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CreateShell(source, map, pairs);
            root._name = source._name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
                if (from is Behaviour fromBehaviour)
                {
                    ((Behaviour)to)._enabled = fromBehaviour._enabled;
                }
            }
            foreach ((Component from, Component to) in pairs)
            {
                if (to is MonoBehaviour mb)
                {
                    EngineHost.RegisterBehaviour(mb);
                }
            }

            Transform t = root.transform;
            Vector3 worldPosition = source.transform.position;
            Quaternion worldRotation = source.transform.rotation;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = worldPosition;
                t.rotation = worldRotation;
            }
            if (root.activeInHierarchy)
            {
                EngineHost.ActivateTree(root);
            }
            return map[original] as Object;
        }

        private static GameObject CreateShell(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source._name);
            copy._activeSelf = source._activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (source.transform is RectTransform)
            {
                copy.ReplaceTransform(new RectTransform());
                pairs.Add((source.transform, copy.transform));
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                Component clone = (Component)StandInSerializer.Create(c.GetType());
                clone._gameObject = copy;
                copy._components.Add(clone);
                map[c] = clone;
                pairs.Add((c, clone));
            }
            foreach (Transform child in source.transform._children)
            {
                if (child._gameObject._destroyed)
                {
                    continue;
                }
                GameObject childCopy = CreateShell(child._gameObject, map, pairs);
                childCopy.transform._parent = copy.transform;
                copy.transform._children.Add(childCopy.transform);
            }
            return copy;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)StandInSerializer.Create(original.GetType());
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map);
            copy._name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
            {
                EngineHost.RegisterScriptableObject(so, true);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object) && Array.IndexOf(_engineBases, t) < 0; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field not marked NonSerialized is copied here, private ones
                    // included; Unity's copy only carries fields its serializer handles, such as
                    // public or [SerializeField] ones.
                    if (field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        // Engine objects of the copied tree become their copies (others are shared); lists, arrays and [Serializable]
        // objects are copied; anything else is shared.
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object unityObject:
                    return map.TryGetValue(unityObject, out object mapped) ? mapped : unityObject;
                case string _:
                // Delegates are shared with the original here; Unity does not serialize them, so a
                // copy does not get the original's delegates.
                case Delegate _:
                    return value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            // Objects of any other type, such as a dictionary, end up shared by reference between
            // original and copy; Unity's serializer does not carry such types.
            return value;
        }
    }
}
