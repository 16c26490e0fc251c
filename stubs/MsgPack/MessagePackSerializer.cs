// Stands in for MsgPack-CLI's MsgPack.Serialization.MessagePackSerializer and MessagePackSerializer<T>:
// pack one object to bytes and unpack it again; the bytes are written and read by the MessagePack package.
using System;

namespace MsgPack.Serialization
{
	public abstract class MessagePackSerializer
	{
		readonly Type _targetType;
		readonly SerializationContext _context;

		protected MessagePackSerializer(Type targetType, SerializationContext context)
		{
			_targetType = targetType;
			_context = context ?? SerializationContext.Default;
		}

		public Type TargetType
		{
			get { return _targetType; }
		}

		public SerializationContext OwnerContext
		{
			get { return _context; }
		}

		public static MessagePackSerializer<T> Get<T>()
		{
			return Get<T>(SerializationContext.Default);
		}

		public static MessagePackSerializer<T> Get<T>(SerializationContext context)
		{
			// A null context falls back to SerializationContext.Default in this stub, whereas
			// MsgPack-CLI throws ArgumentNullException.
			return (context ?? SerializationContext.Default).GetSerializer<T>();
		}

		public static MessagePackSerializer Get(Type targetType)
		{
			return Get(targetType, SerializationContext.Default);
		}

		public static MessagePackSerializer Get(Type targetType, SerializationContext context)
		{
			return (context ?? SerializationContext.Default).GetSerializer(targetType);
		}

		public byte[] PackSingleObject(object objectTree)
		{
			return ObjectPacker.Pack(_targetType, objectTree, _context);
		}

		public object UnpackSingleObject(byte[] buffer)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			return ObjectPacker.Unpack(_targetType, buffer, _context);
		}
	}

	public class MessagePackSerializer<T> : MessagePackSerializer
	{
		public MessagePackSerializer(SerializationContext context)
			: base(typeof(T), context)
		{
		}

		public byte[] PackSingleObject(T objectTree)
		{
			return base.PackSingleObject(objectTree);
		}

		public new T UnpackSingleObject(byte[] buffer)
		{
			return (T)base.UnpackSingleObject(buffer);
		}
	}
}
