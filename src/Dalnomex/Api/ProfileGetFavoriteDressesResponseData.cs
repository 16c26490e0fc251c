/*
 * Pairs a dress type string with a dress id string as MessagePack members 0 and 1.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class ProfileGetFavoriteDressesResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string dress_type;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string dress_id;
	}
}
