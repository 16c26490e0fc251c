// Stands in for MsgPack-CLI's MsgPack.Serialization.MessagePackMemberAttribute:
// marks a field or property to be packed, at the given index (array form) or under its name (map form).
using System;

namespace MsgPack.Serialization
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class MessagePackMemberAttribute : Attribute
	{
		public MessagePackMemberAttribute(int id)
		{
			Id = id;
		}

		public int Id { get; private set; }

		/// <summary>Key in the map form; the member's own name when null.</summary>
		public string Name { get; set; }
	}
}
