/*
 * Packs the vr_karaoke list as an array of entries, each carrying only a vr_karaoke_id string.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class VrkaraokeGetResponseDto
	{
		[MessagePackMember(0)]
		public VrkaraokeGetVrKaraokeResponseData[] vr_karaoke;
	}
	[Serializable]
	public class VrkaraokeGetVrKaraokeResponseData
	{
		[MessagePackMember(0)]
		public string vr_karaoke_id;
	}
}
