using System;
using MsgPack.Serialization;

/// <summary>
/// The game's MessagePack serializers. With map, objects are written as maps keyed by member name
/// (requests and local saves); otherwise as arrays in MessagePackMember order (the server's
/// responses). Either form is read back.
/// </summary>
public static class DalnomexMessagepackSerializer
{
	static readonly SerializationContext MapContext = new SerializationContext { SerializationMethod = SerializationMethod.Map };
	static readonly SerializationContext ArrayContext = new SerializationContext { SerializationMethod = SerializationMethod.Array };

	public static MessagePackSerializer<T> Get<T>(bool map)
	{
		return MessagePackSerializer.Get<T>(map ? MapContext : ArrayContext);
	}

	public static MessagePackSerializer Get(Type type, bool map)
	{
		return MessagePackSerializer.Get(type, map ? MapContext : ArrayContext);
	}
}
