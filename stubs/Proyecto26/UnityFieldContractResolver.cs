// Part of the stand-ins for Proyecto26's RestClient and SocketIOUnity (their JsonUtility reading, with no
// engine here): a Newtonsoft.Json contract with UnityEngine.JsonUtility's field rules. Public fields and
// [SerializeField] non-public fields, base classes' included, not properties; [NonSerialized] skipped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Proyecto26
{
    internal class UnityFieldContractResolver : DefaultContractResolver
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var fields = new List<MemberInfo>();
            for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                           BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic ||
                                      field.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField");
                    if (serialized && !field.IsDefined(typeof(NonSerializedAttribute)) && fields.All(f => f.Name != field.Name))
                        fields.Add(field);
                }
            }
            fields.Reverse();
            return fields;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }
    }
}
