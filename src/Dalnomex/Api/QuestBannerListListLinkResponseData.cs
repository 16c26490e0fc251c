/*
 * Describes where a banner links: a GameEnum.BannerCategory plus string ids for a notice, an event
 * and a gacha series, each of which may be null.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestBannerListListLinkResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public GameEnum.BannerCategory category;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string notice_id;
		[MsgPack.Serialization.MessagePackMember(2)]
		public string event_id;
		[MsgPack.Serialization.MessagePackMember(3)]
		public string gacha_series_id;
	}
}
