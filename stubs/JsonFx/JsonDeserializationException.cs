// Stands in for JsonFx's JsonFx.Json.JsonDeserializationException: what JsonReader throws on JSON it cannot read.
using System;

namespace JsonFx.Json
{
	public class JsonDeserializationException : InvalidOperationException
	{
		public JsonDeserializationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
