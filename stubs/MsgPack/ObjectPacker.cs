// Stands in for the packing core of MsgPack-CLI (namespace MsgPack): walks an object by reflection and
// writes/reads it with the MessagePack package's MessagePackWriter/MessagePackReader.
// Objects go out as an array indexed by [MessagePackMember(n)] or as a map keyed by member name, as the
// SerializationContext says; either form is read back. Without any [MessagePackMember], the public
// read-write fields and properties are the members, in name order.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using MessagePack;
using MsgPack.Serialization;

namespace MsgPack
{
	internal static class ObjectPacker
	{
		sealed class Member
		{
			public int Id;
			public string Name;
			public Type Type;
			public Func<object, object> Get;
			public Action<object, object> Set;
		}

		sealed class Layout
		{
			public Member[] Members;
			public Member[] ById;
			public Dictionary<string, Member> ByName;
		}

		static readonly ConcurrentDictionary<Type, Layout> _layouts = new ConcurrentDictionary<Type, Layout>();
		static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// The type argument is not used: the layout follows the runtime type of value, while
		/// MsgPack-CLI packs by the serializer's target type, so a derived object is written here
		/// with its own members.
		/// </summary>
		public static byte[] Pack(Type type, object value, SerializationContext context)
		{
			var buffer = new ArrayBufferWriter<byte>();
			var writer = new MessagePackWriter(buffer);
			Write(ref writer, value, context);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		public static object Unpack(Type type, byte[] bytes, SerializationContext context)
		{
			var reader = new MessagePackReader(new ReadOnlyMemory<byte>(bytes));
			return Read(ref reader, type, context);
		}

		static void Write(ref MessagePackWriter writer, object value, SerializationContext context)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}
			var type = value.GetType();
			if (type.IsEnum)
			{
				if (context.EnumSerializationMethod == EnumSerializationMethod.ByName)
				{
					writer.Write(value.ToString());
				}
				else if (Type.GetTypeCode(Enum.GetUnderlyingType(type)) == TypeCode.UInt64)
				{
					writer.Write(Convert.ToUInt64(value, CultureInfo.InvariantCulture));
				}
				else
				{
					writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
				}
				return;
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: writer.Write((bool)value); return;
				case TypeCode.Char: writer.Write((ushort)(char)value); return;
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64: writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return;
				case TypeCode.Byte:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64: writer.Write(Convert.ToUInt64(value, CultureInfo.InvariantCulture)); return;
				case TypeCode.Single: writer.Write((float)value); return;
				case TypeCode.Double: writer.Write((double)value); return;
				case TypeCode.Decimal: writer.Write(((decimal)value).ToString(CultureInfo.InvariantCulture)); return;
				case TypeCode.String: writer.Write((string)value); return;
				case TypeCode.DateTime: writer.Write((long)(((DateTime)value).ToUniversalTime() - UnixEpoch).TotalMilliseconds); return;
			}
			var bytes = value as byte[];
			if (bytes != null)
			{
				writer.Write(bytes);
				return;
			}
			var dictionary = value as IDictionary;
			if (dictionary != null)
			{
				writer.WriteMapHeader(dictionary.Count);
				foreach (DictionaryEntry entry in dictionary)
				{
					Write(ref writer, entry.Key, context);
					Write(ref writer, entry.Value, context);
				}
				return;
			}
			var sequence = value as IEnumerable;
			if (sequence != null)
			{
				var items = new List<object>();
				foreach (var item in sequence)
				{
					items.Add(item);
				}
				writer.WriteArrayHeader(items.Count);
				foreach (var item in items)
				{
					Write(ref writer, item, context);
				}
				return;
			}
			var layout = GetLayout(type);
			if (context.SerializationMethod == SerializationMethod.Map)
			{
				writer.WriteMapHeader(layout.Members.Length);
				foreach (var member in layout.Members)
				{
					writer.Write(member.Name);
					Write(ref writer, member.Get(value), context);
				}
			}
			else
			{
				writer.WriteArrayHeader(layout.ById.Length);
				foreach (var member in layout.ById)
				{
					Write(ref writer, member == null ? null : member.Get(value), context);
				}
			}
		}

		static object Read(ref MessagePackReader reader, Type type, SerializationContext context)
		{
			if (reader.TryReadNil())
			{
				// Nil read into a non-nullable value type gives that type's default value in this
				// stub, whereas MsgPack-CLI throws a SerializationException.
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			}
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(object))
			{
				// Targets typed object get plain values here (bool, long, ulong, float, double,
				// string, byte[], object[] or Dictionary<object, object>), whereas MsgPack-CLI
				// gives a MessagePackObject.
				return ReadAny(ref reader);
			}
			if (type.IsEnum)
			{
				if (reader.NextMessagePackType == MessagePackType.String)
				{
					return Enum.Parse(type, reader.ReadString());
				}
				return Enum.ToObject(type, ReadAny(ref reader));
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: return reader.ReadBoolean();
				case TypeCode.Char: return (char)reader.ReadUInt16();
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.Byte:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal: return Convert.ChangeType(ReadAny(ref reader), type, CultureInfo.InvariantCulture);
				case TypeCode.String:
					if (reader.NextMessagePackType == MessagePackType.Binary)
					{
						return Encoding.UTF8.GetString(ReadBinary(ref reader));
					}
					if (reader.NextMessagePackType == MessagePackType.String)
					{
						return reader.ReadString();
					}
					return Convert.ToString(ReadAny(ref reader), CultureInfo.InvariantCulture);
				case TypeCode.DateTime: return UnixEpoch.AddMilliseconds(reader.ReadInt64());
			}
			if (type == typeof(byte[]))
			{
				if (reader.NextMessagePackType == MessagePackType.String)
				{
					return Encoding.UTF8.GetBytes(reader.ReadString());
				}
				return ReadBinary(ref reader);
			}
			if (type.IsArray)
			{
				var elementType = type.GetElementType();
				int count = reader.ReadArrayHeader();
				var array = Array.CreateInstance(elementType, count);
				for (int i = 0; i < count; i++)
				{
					array.SetValue(Read(ref reader, elementType, context), i);
				}
				return array;
			}
			var dictionaryTypes = FindGeneric(type, typeof(IDictionary<,>)) ?? FindGeneric(type, typeof(IReadOnlyDictionary<,>));
			if (dictionaryTypes != null)
			{
				var dictionary = (IDictionary)Activator.CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(dictionaryTypes) : type);
				int count = reader.ReadMapHeader();
				for (int i = 0; i < count; i++)
				{
					var key = Read(ref reader, dictionaryTypes[0], context);
					dictionary[key] = Read(ref reader, dictionaryTypes[1], context);
				}
				return dictionary;
			}
			var itemTypes = FindGeneric(type, typeof(IEnumerable<>));
			if (itemTypes != null)
			{
				var collection = Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(itemTypes) : type);
				var add = collection.GetType().GetMethod("Add", itemTypes);
				int count = reader.ReadArrayHeader();
				for (int i = 0; i < count; i++)
				{
					add.Invoke(collection, new[] { Read(ref reader, itemTypes[0], context) });
				}
				return collection;
			}
			return ReadObject(ref reader, type, context);
		}

		static object ReadObject(ref MessagePackReader reader, Type type, SerializationContext context)
		{
			var layout = GetLayout(type);
			// A class without a parameterless constructor is made here without running any
			// constructor, unlike MsgPack-CLI, which needs a default constructor or one that takes
			// the members.
			var result = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? (type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type))
				: Activator.CreateInstance(type, true);
			if (reader.NextMessagePackType == MessagePackType.Map)
			{
				int count = reader.ReadMapHeader();
				for (int i = 0; i < count; i++)
				{
					var key = ReadAny(ref reader);
					Member member = null;
					var name = key as string;
					if (name != null)
					{
						layout.ByName.TryGetValue(name, out member);
					}
					else if (key is long && (long)key >= 0 && (long)key < layout.ById.Length)
					{
						member = layout.ById[(long)key];
					}
					ReadMember(ref reader, member, result, context);
				}
			}
			else
			{
				int count = reader.ReadArrayHeader();
				for (int i = 0; i < count; i++)
				{
					ReadMember(ref reader, i < layout.ById.Length ? layout.ById[i] : null, result, context);
				}
			}
			return result;
		}

		static void ReadMember(ref MessagePackReader reader, Member member, object target, SerializationContext context)
		{
			if (member == null || member.Set == null)
			{
				reader.Skip();
				return;
			}
			member.Set(target, Read(ref reader, member.Type, context));
		}

		static object ReadAny(ref MessagePackReader reader)
		{
			switch (reader.NextMessagePackType)
			{
				case MessagePackType.Nil:
					reader.ReadNil();
					return null;
				case MessagePackType.Boolean:
					return reader.ReadBoolean();
				case MessagePackType.Integer:
					if (reader.NextCode == MessagePackCode.UInt64)
					{
						return reader.ReadUInt64();
					}
					return reader.ReadInt64();
				case MessagePackType.Float:
					if (reader.NextCode == MessagePackCode.Float32)
					{
						return reader.ReadSingle();
					}
					return reader.ReadDouble();
				case MessagePackType.String:
					return reader.ReadString();
				case MessagePackType.Binary:
					return ReadBinary(ref reader);
				case MessagePackType.Array:
				{
					int count = reader.ReadArrayHeader();
					var array = new object[count];
					for (int i = 0; i < count; i++)
					{
						array[i] = ReadAny(ref reader);
					}
					return array;
				}
				case MessagePackType.Map:
				{
					int count = reader.ReadMapHeader();
					var map = new Dictionary<object, object>(count);
					for (int i = 0; i < count; i++)
					{
						var key = ReadAny(ref reader);
						map[key] = ReadAny(ref reader);
					}
					return map;
				}
				default:
					reader.Skip();
					return null;
			}
		}

		static byte[] ReadBinary(ref MessagePackReader reader)
		{
			var sequence = reader.ReadBytes();
			return sequence.HasValue ? sequence.Value.ToArray() : null;
		}

		static Type[] FindGeneric(Type type, Type definition)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
			{
				return type.GetGenericArguments();
			}
			foreach (var face in type.GetInterfaces())
			{
				if (face.IsGenericType && face.GetGenericTypeDefinition() == definition)
				{
					return face.GetGenericArguments();
				}
			}
			return null;
		}

		static Layout GetLayout(Type type)
		{
			return _layouts.GetOrAdd(type, BuildLayout);
		}

		static Layout BuildLayout(Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var marked = new List<Member>();
			var plain = new List<Member>();
			foreach (var field in type.GetFields(flags))
			{
				var attribute = field.GetCustomAttribute<MessagePackMemberAttribute>(true);
				var member = new Member { Name = field.Name, Type = field.FieldType, Get = field.GetValue, Set = field.IsInitOnly ? null : new Action<object, object>(field.SetValue) };
				if (attribute != null)
				{
					member.Id = attribute.Id;
					member.Name = attribute.Name ?? field.Name;
					marked.Add(member);
				}
				else if (field.IsPublic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false))
				{
					plain.Add(member);
				}
			}
			foreach (var property in type.GetProperties(flags))
			{
				if (property.GetIndexParameters().Length > 0 || property.GetGetMethod(true) == null)
				{
					continue;
				}
				var attribute = property.GetCustomAttribute<MessagePackMemberAttribute>(true);
				var setter = property.GetSetMethod(true);
				var member = new Member { Name = property.Name, Type = property.PropertyType, Get = property.GetValue, Set = setter == null ? null : new Action<object, object>(property.SetValue) };
				if (attribute != null)
				{
					member.Id = attribute.Id;
					member.Name = attribute.Name ?? property.Name;
					marked.Add(member);
				}
				else if (property.GetGetMethod() != null && property.GetSetMethod() != null)
				{
					plain.Add(member);
				}
			}
			List<Member> members;
			if (marked.Count > 0)
			{
				members = marked;
				members.Sort((a, b) => a.Id.CompareTo(b.Id));
			}
			else
			{
				members = plain;
				members.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
				for (int i = 0; i < members.Count; i++)
				{
					members[i].Id = i;
				}
			}
			var layout = new Layout { Members = members.ToArray(), ByName = new Dictionary<string, Member>() };
			layout.ById = new Member[members.Count == 0 ? 0 : members[members.Count - 1].Id + 1];
			foreach (var member in members)
			{
				layout.ById[member.Id] = member;
				layout.ByName[member.Name] = member;
			}
			return layout;
		}
	}
}
