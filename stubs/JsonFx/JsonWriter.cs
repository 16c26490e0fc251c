// Stands in for JsonFx's JsonFx.Json.JsonWriter: writes an object graph as compact JSON through Newtonsoft.Json,
// as JsonFx writes it: public fields and public read-write properties (read-only ones only for anonymous types),
// enums by name.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			Formatting = Formatting.None,
			Converters = { new StringEnumConverter() },
			ContractResolver = new ReadWriteMembersResolver(),
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, Settings);
		}

		sealed class ReadWriteMembersResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				var info = member as PropertyInfo;
				if (info != null && info.GetSetMethod() == null && !info.DeclaringType.IsDefined(typeof(CompilerGeneratedAttribute), false))
				{
					property.ShouldSerialize = _ => false;
				}
				return property;
			}
		}
	}
}
