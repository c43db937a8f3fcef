// Stand-in for the game engine (UnityEngine): JsonUtility (on Newtonsoft.Json) and the serialization attributes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity keeps it for drawing in the Inspector.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Holds one required type only; Unity's attribute also has m_Type1 and m_Type2 and
        /// constructors taking up to three types.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, UnityJson.Settings(false));
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return JsonConvert.DeserializeObject(json, type, UnityJson.Settings(false));
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, UnityJson.Settings(false));
        }
    }

    // Unity's serialization rules for Newtonsoft: fields only (public or [SerializeField]); in asset mode
    // (Resources files) a UnityEngine.Object field holds the Resources path of the object.
    internal sealed class UnityJson : DefaultContractResolver
    {
        static readonly JsonSerializerSettings[] settings = new JsonSerializerSettings[2];
        readonly bool assets;

        UnityJson(bool assets) => this.assets = assets;

        internal static JsonSerializerSettings Settings(bool assets)
        {
            int i = assets ? 1 : 0;
            return settings[i] ?? (settings[i] = new JsonSerializerSettings
            {
                ContractResolver = new UnityJson(assets),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                DateParseHandling = DateParseHandling.None,
                Converters = { new LayerMaskConverter() }
            });
        }

        internal static object Create(Type t)
        {
            ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // Nested containers such as a list of lists or an array of arrays pass this check
            // through recursion, though Unity does not serialize them.
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            // Outside asset mode, UnityEngine.Object fields are left out entirely; Unity's
            // JsonUtility writes such a field as an object holding an instance ID.
            if (typeof(Object).IsAssignableFrom(t)) return assets;
            // Every struct counts as serializable here, even one without [Serializable], which
            // Unity requires on custom structs.
            if (t.IsValueType || t == typeof(string)) return true;
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var types = new List<Type>();
            for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)) break;
                types.Insert(0, t);
            }
            var members = new List<MemberInfo>();
            foreach (Type t in types)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
                        members.Add(f);
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.PropertyName = member.Name;
            p.Readable = p.Writable = true;
            p.Ignored = false;
            p.ValueProvider = new NonNull(p.ValueProvider, ((FieldInfo)member).FieldType, member.DeclaringType);
            return p;
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            if (assets && typeof(Object).IsAssignableFrom(objectType))
            {
                JsonContract c = objectType.Assembly == typeof(Object).Assembly ? new JsonStringContract(objectType) : base.CreateContract(objectType);
                c.Converter = new AssetPath();
                return c;
            }
            return base.CreateContract(objectType);
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract c = base.CreateObjectContract(objectType);
            if (!objectType.IsAbstract && !objectType.IsInterface)
            {
                c.DefaultCreator = () => Create(objectType);
                c.DefaultCreatorNonPublic = false;
            }
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
            {
                c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
            }
            return c;
        }

        // Unity never writes null: a missing string, array, list or serializable object is written empty.
        sealed class NonNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type, owner;

            internal NonNull(IValueProvider inner, Type type, Type owner)
            {
                this.inner = inner;
                this.type = type;
                this.owner = owner;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target)
            {
                object v = inner.GetValue(target);
                if (v != null || typeof(Object).IsAssignableFrom(type) || type == owner) return v;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                return Create(type);
            }
        }

        sealed class AssetPath : JsonConverter
        {
            public override bool CanConvert(Type objectType) => true;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String)
                {
                    string path = (string)reader.Value;
                    return string.IsNullOrEmpty(path) ? null : Resources.Load(path, objectType);
                }
                reader.Skip();
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteNull();
        }

        sealed class LayerMaskConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(LayerMask);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return (LayerMask)Convert.ToInt32(reader.Value);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((LayerMask)value).value);
        }
    }
}
