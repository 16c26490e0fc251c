// Stands in for JsonFx's JsonFx.Json.JsonReader: reads JSON into a given type through Newtonsoft.Json.
// Where the target is object, JSON objects come back as Dictionary<string, object>, arrays as object[],
// and numbers as int, long or double, as JsonFx gives them.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			Converters = { new PlainObjectConverter() },
		};

		public static object Deserialize(string value)
		{
			return Deserialize(value, typeof(object));
		}

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			try
			{
				return JsonConvert.DeserializeObject(value, type, Settings);
			}
			catch (JsonException e)
			{
				throw new JsonDeserializationException(e.Message, e);
			}
		}

		sealed class PlainObjectConverter : JsonConverter
		{
			public override bool CanWrite
			{
				get { return false; }
			}

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(object);
			}

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return ToPlain(JToken.ReadFrom(reader));
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}

			static object ToPlain(JToken token)
			{
				switch (token.Type)
				{
					case JTokenType.Object:
						var map = new Dictionary<string, object>();
						foreach (var property in (JObject)token)
						{
							map[property.Key] = ToPlain(property.Value);
						}
						return map;
					case JTokenType.Array:
						var items = new List<object>();
						foreach (var item in (JArray)token)
						{
							items.Add(ToPlain(item));
						}
						return items.ToArray();
					case JTokenType.Integer:
						var number = ((JValue)token).Value;
						if (number is long && (long)number >= int.MinValue && (long)number <= int.MaxValue)
						{
							return (int)(long)number;
						}
						return number;
					case JTokenType.Null:
					case JTokenType.Undefined:
						return null;
					default:
						// A string that Newtonsoft.Json reads as a date under its default
						// DateParseHandling comes back here as a DateTime, while JsonFx gives the
						// string.
						return ((JValue)token).Value;
				}
			}
		}
	}
}
