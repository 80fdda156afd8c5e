// Stand-in for Unity's serializer and asset files: Newtonsoft.Json with Unity's field rules, "$type" tags, "$asset" references, asset documents under dataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class StandInSerializer
    {
        private static readonly Dictionary<string, object> _assets = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        private static string _loadingPath;

        // Unity's field rules, "$type" where a value is not of its declared type, enums by name; HashSet and Dictionary round-trip.
        public static JsonSerializerSettings Settings { get; } = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(true),
            TypeNameHandling = TypeNameHandling.Auto,
            MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
            SerializationBinder = new SimpleNameBinder(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = { new StringEnumConverter() }
        };

        /// <summary>
        /// This resolver is the same field filter as Settings, just without the asset converter. So
        /// Dictionary and HashSet fields are written and read here, unlike Unity's JsonUtility,
        /// which skips them. Enums stay numbers, because no StringEnumConverter is added.
        /// </summary>
        internal static JsonSerializerSettings JsonUtilitySettings { get; } = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(false),
            TypeNameHandling = TypeNameHandling.None,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static object Read(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static string Write(object obj, bool pretty)
        {
            return JsonConvert.SerializeObject(obj, typeof(object), pretty ? Formatting.Indented : Formatting.None, Settings);
        }

        // <dataPath>/<path>.json read once per path; null when the file is missing.
        public static object LoadAsset(string relativePathWithoutExtension, Type type)
        {
            string key = relativePathWithoutExtension.Replace('\\', '/');
            if (_assets.TryGetValue(key, out object cached))
            {
                return cached is Object o && o == null ? null : cached;
            }
            string file = Path.Combine(Application.dataPath ?? "", key + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            string previous = _loadingPath;
            _loadingPath = key;
            try
            {
                object asset = Read(File.ReadAllText(file), type ?? typeof(Object));
                if (asset is Object unityObject && string.IsNullOrEmpty(unityObject._name))
                {
                    unityObject._name = Path.GetFileName(key);
                }
                _assets[key] = asset;
                return asset;
            }
            catch (Exception e)
            {
                Debug.LogError($"Cannot read asset {file}: {e.Message}");
                _assets.Remove(key);
                return null;
            }
            finally
            {
                _loadingPath = previous;
            }
        }

        internal static void ResetState()
        {
            _assets.Clear();
        }

        // A type by full name or by simple name (the game's assembly first, then every loaded one).
        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (_types)
            {
                if (_types.TryGetValue(name, out Type found))
                {
                    return found;
                }
                found = Type.GetType(name);
                if (found == null)
                {
                    IEnumerable<Assembly> assemblies = new[] { typeof(StandInSerializer).Assembly }
                        .Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(StandInSerializer).Assembly));
                    foreach (Assembly assembly in assemblies)
                    {
                        Type[] types;
                        try
                        {
                            types = assembly.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = e.Types.Where(t => t != null).ToArray();
                        }
                        found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name && !t.IsNested)
                            ?? types.FirstOrDefault(t => t.Name == name);
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
                _types[name] = found;
                return found;
            }
        }

        private static bool IsUniqueSimpleName(Type type)
        {
            return FindType(type.Name) == type;
        }

        // The object a document describes: its constructor runs when it has a parameterless one (field initializers give
        // the defaults of missing fields), otherwise it is made uninitialized.
        internal static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                try
                {
                    return Activator.CreateInstance(type, true);
                }
                catch (Exception)
                {
                }
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private sealed class SimpleNameBinder : ISerializationBinder
        {
            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                if (serializedType.IsGenericType || serializedType.IsArray || !IsUniqueSimpleName(serializedType))
                {
                    assemblyName = serializedType.IsGenericType || serializedType.IsArray ? serializedType.Assembly.GetName().Name : null;
                    typeName = serializedType.FullName;
                    return;
                }
                assemblyName = null;
                typeName = serializedType.Name;
            }

            public Type BindToType(string assemblyName, string typeName)
            {
                Type type = assemblyName != null ? Type.GetType(typeName + ", " + assemblyName) : null;
                type ??= FindType(typeName);
                if (type == null)
                {
                    throw new JsonSerializationException("Unknown type in $type: " + typeName);
                }
                return type;
            }
        }

        // Unity's rules: public fields and [SerializeField]/[SerializeReference] non-public ones through base classes,
        // never properties, static, const, readonly or [NonSerialized] fields; GameObjects and components are not data.
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private static readonly Type[] _engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
            private readonly bool _assets;

            public UnityContractResolver(bool assets)
            {
                _assets = assets;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                HashSet<string> names = new HashSet<string>();
                List<Type> chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && !_engineBases.Contains(t); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                foreach (Type t in chain)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(field) && names.Add(field.Name))
                        {
                            members.Add(field);
                        }
                    }
                }
                if (typeof(Object).IsAssignableFrom(objectType) && !typeof(Component).IsAssignableFrom(objectType))
                {
                    members.Insert(0, typeof(Object).GetField(nameof(Object._name), BindingFlags.Instance | BindingFlags.NonPublic));
                }
                return members;
            }

            private static bool IsSerialized(FieldInfo field)
            {
                if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    return false;
                }
                // Fields whose declared type is an interface, an abstract class or a base class
                // still pass this filter. Through TypeNameHandling.Auto they keep their runtime
                // type with a "$type" tag even without [SerializeReference]. Unity instead skips
                // such interface and abstract fields and stores plain [Serializable] values only
                // as their declared type.
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true) && !field.IsDefined(typeof(SerializeReference), true))
                {
                    return false;
                }
                Type type = ElementType(field.FieldType);
                return !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);
            }

            private static Type ElementType(Type type)
            {
                if (type.IsArray)
                {
                    return type.GetElementType();
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return type.GetGenericArguments()[0];
                }
                return type;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                if (member.Name == nameof(Object._name) && member.DeclaringType == typeof(Object))
                {
                    property.PropertyName = "name";
                }
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface && !objectType.IsValueType)
                {
                    contract.DefaultCreator = () => Create(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                if (_assets && typeof(Object).IsAssignableFrom(objectType))
                {
                    contract.Converter = AssetConverter.Instance;
                }
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }
        }

        // Reads engine objects: { "$asset": "<path>" } loads another document; otherwise the object (of its "$type") is
        // created, filled, and a ScriptableObject then gets Awake and OnEnable. Writing is Newtonsoft's own.
        private sealed class AssetConverter : JsonConverter
        {
            public static readonly AssetConverter Instance = new AssetConverter();

            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                JObject json = JObject.Load(reader);
                if (json.TryGetValue("$asset", out JToken assetPath))
                {
                    return LoadAsset((string)assetPath, objectType);
                }
                Type type = objectType;
                if (json.TryGetValue("$type", out JToken typeName))
                {
                    type = serializer.SerializationBinder.BindToType(null, (string)typeName);
                    json.Remove("$type");
                }
                if (type.IsAbstract || type == typeof(Object))
                {
                    throw new JsonSerializationException($"A {objectType.Name} needs a \"$type\"");
                }
                object obj = Create(type);
                if (_loadingPath != null)
                {
                    _assets[_loadingPath] = obj;
                    _loadingPath = null;
                }
                using (JsonReader fields = json.CreateReader())
                {
                    serializer.Populate(fields, obj);
                }
                if (obj is ScriptableObject so)
                {
                    EngineHost.RegisterScriptableObject(so, true);
                }
                return obj;
            }
        }
    }
}
