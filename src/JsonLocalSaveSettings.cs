/*
 * Stores local save data as JSON text via JsonFx, converting between text and bytes with the
 * inherited Encoding.
 */
using JsonFx.Json;
using System.Text;

public class JsonLocalSaveSettings : TalsaRaLocalSaveSettings
{
	protected override T Deserialize<T>(byte[] data)
	{
		return JsonReader.Deserialize<T>(Encoding.GetString(data));
	}

	protected override byte[] Serialize<T>(T dto)
	{
		return Encoding.GetBytes(JsonWriter.Serialize(dto));
	}
}
