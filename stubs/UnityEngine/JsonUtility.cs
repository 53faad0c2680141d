// Stand-in for UnityEngine.JsonUtility over Newtonsoft.Json, with Unity's rule for what is serialized (UnitySerialization).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            // Newtonsoft writes here what Unity's JsonUtility does not: a dictionary field becomes
            // a JSON object, and an array or list passed in directly becomes a JSON array, where
            // Unity gives no such output.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, UnitySerialization.Settings());
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        /// <summary>Unity makes no new engine objects from JSON: those are filled with FromJsonOverwrite.</summary>
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            return JsonConvert.DeserializeObject(json, type, UnitySerialization.Settings());
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            // An engine object's fields reference assets by their Resources path, as its asset file does.
            JsonConvert.PopulateObject(json, objectToOverwrite, objectToOverwrite is Object
                ? UnitySerialization.Settings(new Resources.AssetPathConverter())
                : UnitySerialization.Settings());
        }
    }

    /// <summary>
    /// What Unity serializes: the instance fields (of the class and its bases) that are public and not
    /// [NonSerialized], or private with [SerializeField]; no properties, no readonly fields. Objects are made
    /// without running a constructor with parameters, and lists are replaced, not appended to.
    /// </summary>
    internal sealed class UnitySerialization : DefaultContractResolver
    {
        private static readonly UnitySerialization _instance = new UnitySerialization();

        internal static JsonSerializerSettings Settings(params JsonConverter[] converters)
        {
            return new JsonSerializerSettings
            {
                ContractResolver = _instance,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Converters = converters.ToList()
            };
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            HashSet<string> names = new HashSet<string>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field) && names.Add(field.Name))
                    {
                        members.Add(field);
                    }
                }
            }
            return members;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            // Unlike Unity, which also skips a field whose class type lacks [Serializable], this
            // stub takes any public or [SerializeField] field whatever its type.
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsAbstract && !objectType.IsInterface && !objectType.IsValueType)
            {
                ConstructorInfo constructor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (constructor != null)
                {
                    contract.DefaultCreator = () => constructor.Invoke(null);
                }
                else
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                }
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }
    }
}
