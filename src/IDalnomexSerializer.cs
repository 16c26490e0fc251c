using System.Collections.Generic;
using TalsaRa;

/// <summary>
/// Turns a request body into bytes and a response into an object of the given type; its
/// ConnectionType must match the format it writes.
/// </summary>
public interface IDalnomexSerializer
{
	byte[] Serialize(Dictionary<string, object> data);

	object Deserialize(System.Type type, byte[] src);

	ConnectionType ConnectionType { get; }
}
