// Stand-in for FullSerializer's fsSerializer: converts objects to and from fsData with Newtonsoft.Json, following FullSerializer's default rules.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    /// <summary>
    /// Writes and reads what FullSerializer does by default: public fields and fields marked [SerializeField] (not
    /// [NonSerialized]), and auto-properties with a public getter and any setter; enums as their names. Reading
    /// into an existing object fills it in place; an object without a parameterless constructor is made blank.
    /// </summary>
    public class fsSerializer
    {
        private readonly JsonSerializer _json;

        public fsSerializer()
        {
            _json = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new MemberRules(),
                Converters = { new StringEnumConverter() },
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DateParseHandling = DateParseHandling.None
            });
        }

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            try
            {
                data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, _json));
                return fsResult.Success;
            }
            catch (Exception e)
            {
                data = new fsData(JValue.CreateNull());
                return fsResult.Fail(e.Message);
            }
        }

        /// <summary>
        /// Reads the data into the instance: an existing object is filled in place, otherwise a new value replaces it.
        /// On failure the instance may be left as it was or partly filled.
        /// </summary>
        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            if (data == null)
            {
                return fsResult.Fail("No data");
            }
            JToken token = data.Token;
            try
            {
                if (token.Type == JTokenType.Null)
                {
                    instance = default(T);
                }
                else if (instance != null && !typeof(T).IsValueType && token is JObject && CanFill(instance.GetType()))
                {
                    using (JsonReader reader = token.CreateReader())
                    {
                        _json.Populate(reader, instance);
                    }
                }
                else
                {
                    instance = token.ToObject<T>(_json);
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        private bool CanFill(Type type)
        {
            JsonContract contract = _json.ContractResolver.ResolveContract(type);
            return contract is JsonObjectContract || contract is JsonDictionaryContract;
        }

        /// <summary>Which members are written and read, and how objects are made.</summary>
        private sealed class MemberRules : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface
                    && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> properties = new List<JsonProperty>();
                HashSet<string> names = new HashSet<string>();
                // Most derived first, so a member hidden by a derived one is left out; written base members first.
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    List<JsonProperty> declared = new List<JsonProperty>();
                    foreach (MemberInfo member in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(member, t) || !names.Add(member.Name))
                        {
                            continue;
                        }
                        JsonProperty property = CreateProperty(member, memberSerialization);
                        property.Readable = true;
                        property.Writable = true;
                        declared.Add(property);
                    }
                    properties.InsertRange(0, declared);
                }
                return properties;
            }

            private static bool IsSerialized(MemberInfo member, Type declaringType)
            {
                if (member.IsDefined(typeof(NonSerializedAttribute), true))
                {
                    return false;
                }
                FieldInfo field = member as FieldInfo;
                if (field != null)
                {
                    if (field.IsStatic || field.IsDefined(typeof(CompilerGeneratedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        return false;
                    }
                    return field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), true);
                }
                PropertyInfo property = member as PropertyInfo;
                if (property != null)
                {
                    MethodInfo getter = property.GetGetMethod(false);
                    if (getter == null || getter.IsStatic || property.GetSetMethod(true) == null || property.GetIndexParameters().Length > 0)
                    {
                        return false;
                    }
                    // Only auto-properties: those with a compiler-made backing field.
                    return declaringType.GetField("<" + property.Name + ">k__BackingField",
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null;
                }
                return false;
            }
        }
    }
}
