/*
 * Wraps JsonFx reading and writing. Empty input and failed parses yield null instead of throwing,
 * so every caller must be ready for null.
 */
using JsonFx.Json;

namespace CAB
{
    public class JsonParser
    {
        public static T ParseJson<T>(string json) where T : class
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                // Only JsonDeserializationException is turned into null. Any other exception from
                // JsonFx propagates to the caller.
                return JsonReader.Deserialize<T>(json);
            }
            catch (JsonDeserializationException)
            {
                return null;
            }
        }

        public static string ToJson(object obj)
        {
            if (obj == null)
                return null;

            return JsonWriter.Serialize(obj);
        }
    }
}
