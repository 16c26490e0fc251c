// Stands in for the MiniJSON codec (static jsonDecode/jsonEncode): objects come back as Hashtable, arrays as
// ArrayList, numbers as double, and text/true/false/null as string/bool/null; bad JSON gives null.
// The text is read and written by Newtonsoft.Json.
using System.Collections;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        JToken token;
        try
        {
            token = JToken.Parse(json);
        }
        catch (JsonException)
        {
            return null;
        }
        return ToPlain(token);
    }

    static object ToPlain(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = ToPlain(p.Value);
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)token) list.Add(ToPlain(item));
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return System.Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
            case JTokenType.Boolean:
                return (bool)((JValue)token).Value;
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                return ((JValue)token).Value is string s ? s : token.ToString(Formatting.None).Trim('"');
        }
    }

    /// <summary>JSON text of a Hashtable/dictionary, list, string, number, bool or null; null when it cannot be written.</summary>
    public static string jsonEncode(object json)
    {
        try
        {
            return JsonConvert.SerializeObject(json, Formatting.None);
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
