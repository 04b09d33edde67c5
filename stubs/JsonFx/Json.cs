// Stand-in for the JsonFx.Json plug-in: JsonReader, JsonWriter and [JsonName], handed on to Newtonsoft.Json.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Enum)]
    public class JsonNameAttribute : Attribute
    {
        public JsonNameAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    class JsonNameResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            JsonNameAttribute name = member.GetCustomAttribute<JsonNameAttribute>();
            if (name != null)
                property.PropertyName = name.Name;
            return property;
        }
    }

    public static class JsonReader
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new JsonNameResolver() };

        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, Settings);
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonReader.Settings);
        }
    }
}
