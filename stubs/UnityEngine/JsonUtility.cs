// Stand-in for the Unity engine: JsonUtility on Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            Formatting = Formatting.None,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result is T t ? t : default(T);
        }

        // Empty or unparsable text gives null.
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject(json, type, settings);
            }
            catch (JsonException e)
            {
                // Unity throws an ArgumentException on malformed JSON; this stub logs a warning
                // and returns null instead.
                Debug.LogWarning("JsonUtility.FromJson " + type.Name + ": " + e.Message);
                return null;
            }
        }

        // Only the keys present are written.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            }
            catch (JsonException e)
            {
                // Unity throws here as well; the stub only logs an error and returns.
                Debug.LogError("JsonUtility.FromJsonOverwrite " + objectToOverwrite.GetType().Name + ": " + e.Message);
            }
        }

        private sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // Passes false, so fields holding a UnityEngine.Object are left out, where Unity's
                // ToJson writes them as instance IDs.
                return new List<MemberInfo>(Serialization.Fields(objectType, false));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                Type type = ((FieldInfo)member).FieldType;
                // Only strings, arrays and lists get this; a null field of a serializable class
                // stays null, where Unity writes a default instance.
                if (type == typeof(string) || type.IsArray || Serialization.IsList(type))
                {
                    property.ValueProvider = new EmptyForNull(property.ValueProvider, type);
                }
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface)
                {
                    // Unity's FromJson refuses types derived from MonoBehaviour or
                    // ScriptableObject; this stub builds any non-abstract type.
                    contract.DefaultCreator = () => Serialization.Create(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }

        // Unity writes a null string as "" and a null array or list as [].
        private sealed class EmptyForNull : IValueProvider
        {
            private readonly IValueProvider inner;
            private readonly Type type;

            public EmptyForNull(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null)
                {
                    return value;
                }
                if (type == typeof(string))
                {
                    return "";
                }
                return type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type);
            }

            public void SetValue(object target, object value)
            {
                inner.SetValue(target, value);
            }
        }
    }

    // Unity's serialization rules, shared by JsonUtility and Instantiate.
    internal static class Serialization
    {
        private static readonly Dictionary<(Type, bool), FieldInfo[]> cache = new Dictionary<(Type, bool), FieldInfo[]>();

        // Serialized fields, base class first, declaration order.
        internal static FieldInfo[] Fields(Type type, bool allowObjects)
        {
            lock (cache)
            {
                if (!cache.TryGetValue((type, allowObjects), out FieldInfo[] fields))
                {
                    var chain = new List<Type>();
                    for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    {
                        chain.Insert(0, t);
                    }
                    var list = new List<FieldInfo>();
                    var names = new HashSet<string>();
                    foreach (Type t in chain)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        {
                            if (IsSerialized(f, allowObjects) && names.Add(f.Name))
                            {
                                list.Add(f);
                            }
                        }
                    }
                    fields = list.ToArray();
                    cache[(type, allowObjects)] = fields;
                }
                return fields;
            }
        }

        internal static bool IsSerialized(FieldInfo f, bool allowObjects)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                && IsSerializableType(f.FieldType, allowObjects);
        }

        internal static bool IsSerializableType(Type t, bool allowObjects)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return allowObjects;
            }
            Type element = t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (element != null)
            {
                return !element.IsArray && !IsList(element) && IsSerializableType(element, allowObjects);
            }
            if (t.IsArray || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || (t.Namespace ?? "").StartsWith("System"))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static object Create(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
