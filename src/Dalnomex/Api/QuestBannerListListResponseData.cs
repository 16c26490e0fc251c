/*
 * One banner as stored in QuestBannerListResponseDto.list: an id, an image path and a nested link
 * object.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestBannerListListResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string banner_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string image_path;
		[MsgPack.Serialization.MessagePackMember(2)]
		public QuestBannerListListLinkResponseData link;
	}
}
