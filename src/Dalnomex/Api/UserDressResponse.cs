using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	/// <summary>
	/// Packs a user's dress list. Each entry names a dress_id and carries a time record whose only
	/// member is a ulong create value.
	/// </summary>
	[Serializable]
	public class UserDressResponseDto
	{
		[MessagePackMember(0)]
		public UserDressDressesResponseData[] dresses;
	}
	[Serializable]
	public class UserDressDressesResponseData
	{
		[MessagePackMember(0)]
		public string dress_id;

		[MessagePackMember(1)]
		public UserDressDressesTimeResponseData time;
	}
	[Serializable]
	public class UserDressDressesTimeResponseData
	{
		[MessagePackMember(0)]
		public ulong create;
	}
}
