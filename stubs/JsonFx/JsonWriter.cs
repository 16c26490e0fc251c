// Stands in for JsonFx's JsonFx.Json.JsonWriter: writes an object graph (public fields and properties,
// enums by name) as compact JSON through Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			Formatting = Formatting.None,
			Converters = { new StringEnumConverter() },
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, Settings);
		}
	}
}
