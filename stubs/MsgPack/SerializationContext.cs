// Stands in for MsgPack-CLI's MsgPack.Serialization.SerializationContext and its option enums:
// how objects are laid out on the wire (array by member index or map by member name) and how enums are written.
using System;
using System.Collections.Concurrent;

namespace MsgPack.Serialization
{
	public enum SerializationMethod
	{
		Array,
		Map,
	}

	public enum EnumSerializationMethod
	{
		ByName,
		ByUnderlyingValue,
	}

	public sealed class SerializationContext
	{
		static readonly SerializationContext _default = new SerializationContext();

		readonly ConcurrentDictionary<Type, MessagePackSerializer> _serializers = new ConcurrentDictionary<Type, MessagePackSerializer>();

		public SerializationContext()
		{
			SerializationMethod = SerializationMethod.Array;
			EnumSerializationMethod = EnumSerializationMethod.ByName;
		}

		public static SerializationContext Default
		{
			get { return _default; }
		}

		public SerializationMethod SerializationMethod { get; set; }

		public EnumSerializationMethod EnumSerializationMethod { get; set; }

		public MessagePackSerializer<T> GetSerializer<T>()
		{
			return (MessagePackSerializer<T>)GetSerializer(typeof(T));
		}

		public MessagePackSerializer GetSerializer(Type targetType)
		{
			if (targetType == null)
			{
				throw new ArgumentNullException("targetType");
			}
			return _serializers.GetOrAdd(targetType, t => (MessagePackSerializer)Activator.CreateInstance(typeof(MessagePackSerializer<>).MakeGenericType(t), this));
		}
	}
}
