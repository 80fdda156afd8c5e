// Stand-in for GameCreator's property getters (PropertyGet* holding one polymorphic Get* source in m_Property) and ChangeDecimal.
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public abstract class TPropertyTypeGet<T>
    {
        public abstract T Get(Args args);

        public virtual string String => GetType().Name;

        public override string ToString() => String;
    }

    [Serializable]
    public abstract class TPropertyGet<TType, T> where TType : TPropertyTypeGet<T>
    {
        [SerializeReference] protected TType m_Property;

        protected TPropertyGet()
        {
        }

        protected TPropertyGet(TType property)
        {
            m_Property = property;
        }

        public T Get(Args args) => m_Property != null ? m_Property.Get(args ?? Args.EMPTY) : default;

        public override string ToString() => m_Property != null ? m_Property.String : "(none)";
    }

    // ---- game objects ----

    [Serializable]
    public abstract class PropertyTypeGetGameObject : TPropertyTypeGet<GameObject>
    {
    }

    [Serializable]
    public class PropertyGetGameObject : TPropertyGet<PropertyTypeGetGameObject, GameObject>
    {
        public PropertyGetGameObject() : base(new GetGameObjectSelf())
        {
        }

        public PropertyGetGameObject(PropertyTypeGetGameObject property) : base(property)
        {
        }

        public TComponent Get<TComponent>(Args args)
        {
            GameObject gameObject = Get(args);
            if (gameObject == null)
            {
                return default;
            }
            if (typeof(TComponent) == typeof(Transform))
            {
                return (TComponent)(object)gameObject.transform;
            }
            if (typeof(TComponent) == typeof(GameObject))
            {
                return (TComponent)(object)gameObject;
            }
            TComponent component = gameObject.GetComponent<TComponent>();
            return component is UnityEngine.Object unityObject && unityObject == null ? default : component;
        }
    }

    [Serializable]
    public class GetGameObjectInstance : PropertyTypeGetGameObject
    {
        [SerializeField] private GameObject m_GameObject;

        public GetGameObjectInstance()
        {
        }

        public GetGameObjectInstance(GameObject gameObject)
        {
            m_GameObject = gameObject;
        }

        public override GameObject Get(Args args) => m_GameObject;

        public override string String => m_GameObject != null ? m_GameObject.name : "(none)";

        public static PropertyGetGameObject Create(GameObject gameObject) => new PropertyGetGameObject(new GetGameObjectInstance(gameObject));
    }

    [Serializable]
    public class GetGameObjectSelf : PropertyTypeGetGameObject
    {
        public override GameObject Get(Args args) => args.Self;

        public override string String => "Self";

        public static PropertyGetGameObject Create() => new PropertyGetGameObject(new GetGameObjectSelf());
    }

    [Serializable]
    public class GetGameObjectTarget : PropertyTypeGetGameObject
    {
        public override GameObject Get(Args args) => args.Target;

        public override string String => "Target";

        public static PropertyGetGameObject Create() => new PropertyGetGameObject(new GetGameObjectTarget());
    }

    [Serializable]
    public class GetGameObjectPlayer : PropertyTypeGetGameObject
    {
        public override GameObject Get(Args args) => ShortcutPlayer.Instance;

        public override string String => "Player";

        public static PropertyGetGameObject Create() => new PropertyGetGameObject(new GetGameObjectPlayer());
    }

    [Serializable]
    public class GetGameObjectTransform : PropertyTypeGetGameObject
    {
        [SerializeField] private Transform m_Transform;

        public override GameObject Get(Args args) => m_Transform != null ? m_Transform.gameObject : null;

        public override string String => m_Transform != null ? m_Transform.name : "(none)";

        public static PropertyGetGameObject Create() => new PropertyGetGameObject(new GetGameObjectTransform());
    }

    [Serializable]
    public class GetGameObjectCameraMain : PropertyTypeGetGameObject
    {
        public override GameObject Get(Args args) => ShortcutMainCamera.Instance;

        public override string String => "Main Camera";

        public static PropertyGetGameObject Create => new PropertyGetGameObject(new GetGameObjectCameraMain());
    }

    // ---- decimals ----

    [Serializable]
    public abstract class PropertyTypeGetDecimal : TPropertyTypeGet<double>
    {
    }

    [Serializable]
    public class PropertyGetDecimal : TPropertyGet<PropertyTypeGetDecimal, double>
    {
        public PropertyGetDecimal() : base(new GetDecimalDecimal(0))
        {
        }

        public PropertyGetDecimal(double value) : base(new GetDecimalDecimal(value))
        {
        }

        public PropertyGetDecimal(PropertyTypeGetDecimal property) : base(property)
        {
        }
    }

    [Serializable]
    public class GetDecimalDecimal : PropertyTypeGetDecimal
    {
        [SerializeField] private double m_Value;

        public GetDecimalDecimal()
        {
        }

        public GetDecimalDecimal(double value)
        {
            m_Value = value;
        }

        public override double Get(Args args) => m_Value;

        public override string String => m_Value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public static PropertyGetDecimal Create(double value) => new PropertyGetDecimal(new GetDecimalDecimal(value));
    }

    [Serializable]
    public class GetDecimalConstantZero : PropertyTypeGetDecimal
    {
        public override double Get(Args args) => 0;

        public override string String => "0";

        public static PropertyGetDecimal Create => new PropertyGetDecimal(new GetDecimalConstantZero());
    }

    // The input action's current value (1 while its key is down).
    [Serializable]
    public class GetDecimalInputAction : PropertyTypeGetDecimal
    {
        [SerializeField] private InputActionAsset m_InputAsset;
        [SerializeField] private string m_ActionMap;
        [SerializeField] private string m_Action;

        public override double Get(Args args)
        {
            InputActionMap map = m_InputAsset != null ? m_InputAsset.FindActionMap(m_ActionMap) : null;
            if (map != null)
            {
                foreach (InputAction candidate in map.actions)
                {
                    if (string.Equals(candidate.name, m_Action, StringComparison.OrdinalIgnoreCase))
                    {
                        return candidate.ReadValue<float>();
                    }
                }
            }
            return 0;
        }

        public override string String => $"{m_ActionMap}/{m_Action}";
    }

    // ---- strings ----

    [Serializable]
    public abstract class PropertyTypeGetString : TPropertyTypeGet<string>
    {
    }

    [Serializable]
    public class PropertyGetString : TPropertyGet<PropertyTypeGetString, string>
    {
        public PropertyGetString() : base(new GetStringString())
        {
        }

        public PropertyGetString(string value) : base(new GetStringString(value))
        {
        }

        public PropertyGetString(PropertyTypeGetString property) : base(property)
        {
        }

        public string EditorValue => m_Property != null ? m_Property.String : "";
    }

    [Serializable]
    public class GetStringString : PropertyTypeGetString
    {
        [SerializeField] private string m_Value;

        public GetStringString()
        {
        }

        public GetStringString(string value)
        {
            m_Value = value;
        }

        public override string Get(Args args) => m_Value;

        public override string String => m_Value ?? "";
    }

    // Text from a string table entry in the selected locale.
    [Serializable]
    public class GetStringLocalized : PropertyTypeGetString
    {
        [SerializeField] private LocalizedString m_Text;

        public override string Get(Args args) => m_Text != null ? m_Text.GetLocalizedString() : null;

        public override string String => m_Text != null ? m_Text.TableEntryReference.Key : "";
    }

    // ---- booleans, directions, locations, audio ----

    [Serializable]
    public abstract class PropertyTypeGetBool : TPropertyTypeGet<bool>
    {
    }

    [Serializable]
    public class PropertyGetBool : TPropertyGet<PropertyTypeGetBool, bool>
    {
        public PropertyGetBool() : base(new GetBoolValue(true))
        {
        }

        public PropertyGetBool(PropertyTypeGetBool property) : base(property)
        {
        }
    }

    [Serializable]
    public class GetBoolValue : PropertyTypeGetBool
    {
        [SerializeField] private bool m_Value;

        public GetBoolValue()
        {
        }

        public GetBoolValue(bool value)
        {
            m_Value = value;
        }

        public override bool Get(Args args) => m_Value;

        public override string String => m_Value ? "true" : "false";

        public static PropertyGetBool Create(bool value) => new PropertyGetBool(new GetBoolValue(value));
    }

    [Serializable]
    public abstract class PropertyTypeGetDirection : TPropertyTypeGet<Vector3>
    {
    }

    [Serializable]
    public class PropertyGetDirection : TPropertyGet<PropertyTypeGetDirection, Vector3>
    {
        public PropertyGetDirection() : base(new GetDirectionVector3Zero())
        {
        }

        public PropertyGetDirection(PropertyTypeGetDirection property) : base(property)
        {
        }
    }

    [Serializable]
    public class GetDirectionVector3Zero : PropertyTypeGetDirection
    {
        public override Vector3 Get(Args args) => Vector3.zero;

        public override string String => "(0,0,0)";

        public static PropertyGetDirection Create() => new PropertyGetDirection(new GetDirectionVector3Zero());
    }

    [Serializable]
    public abstract class PropertyTypeGetLocation : TPropertyTypeGet<Location>
    {
    }

    [Serializable]
    public class PropertyGetLocation : TPropertyGet<PropertyTypeGetLocation, Location>
    {
        public PropertyGetLocation() : base(new GetLocationNavigationMarker())
        {
        }

        public PropertyGetLocation(PropertyTypeGetLocation property) : base(property)
        {
        }
    }

    // Where a Marker stands (position and rotation of its transform).
    [Serializable]
    public class GetLocationNavigationMarker : PropertyTypeGetLocation
    {
        [SerializeField] private PropertyGetGameObject m_Marker = GetGameObjectInstance.Create(null);

        public override Location Get(Args args)
        {
            Marker marker = m_Marker != null ? m_Marker.Get<Marker>(args) : null;
            return marker != null ? new Location(marker.transform) : new Location(args.Self != null ? args.Self.transform : null);
        }

        public override string String => m_Marker != null ? m_Marker.ToString() : "(none)";

        public static PropertyGetLocation Create => new PropertyGetLocation(new GetLocationNavigationMarker());
    }

    [Serializable]
    public abstract class PropertyTypeGetAudio : TPropertyTypeGet<AudioClip>
    {
    }

    [Serializable]
    public class PropertyGetAudio : TPropertyGet<PropertyTypeGetAudio, AudioClip>
    {
        public PropertyGetAudio() : base(new GetAudioClip())
        {
        }

        public PropertyGetAudio(PropertyTypeGetAudio property) : base(property)
        {
        }
    }

    [Serializable]
    public class GetAudioClip : PropertyTypeGetAudio
    {
        [SerializeField] private AudioClip m_Value;

        public override AudioClip Get(Args args) => m_Value;

        public override string String => m_Value != null ? m_Value.name : "(none)";

        public static PropertyGetAudio Create => new PropertyGetAudio(new GetAudioClip());
    }

    // ---- changing a number ----

    [Serializable]
    public class ChangeDecimal
    {
        public enum Operation
        {
            Set,
            Add,
            Subtract,
            Multiply,
            Divide
        }

        /// <summary>
        /// The operation and value are only stored: this stub has no method that applies them to a
        /// number, while GameCreator's ChangeDecimal computes a new value from the current one.
        /// </summary>
        [SerializeField] private Operation m_Operation = Operation.Set;
        [SerializeField] private PropertyGetDecimal m_Value = new PropertyGetDecimal(0);

        public ChangeDecimal()
        {
        }

        public ChangeDecimal(double value)
        {
            m_Value = new PropertyGetDecimal(value);
        }
    }
}
