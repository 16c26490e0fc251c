/*
 * Packs one quest record: the stage, the chosen supporter with its status and card ids, a quest
 * token, the deck_cards strings and the enemy list for each wave.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserQuestResponseDto
	{
		[MessagePackMember(0)]
		public UserQuestQuestResponseData quest;
	}
	[Serializable]
	public class UserQuestQuestResponseData
	{
		[MessagePackMember(0)]
		public string stage_id;

		[MessagePackMember(1)]
		public string supporter_id;

		[MessagePackMember(2)]
		public string supporter_status;

		[MessagePackMember(3)]
		public string supporter_user_card_id;

		[MessagePackMember(4)]
		public string supporter_card_id;

		[MessagePackMember(5)]
		public string quest_token;

		[MessagePackMember(6)]
		public string[] deck_cards;

		[MessagePackMember(7)]
		public UserQuestQuestWavesResponseData[] waves;

		/// <summary>
		/// Here time is a bare ulong rather than a nested time record, unlike several other user
		/// responses.
		/// </summary>
		[MessagePackMember(8)]
		public ulong time;
	}
	[Serializable]
	public class UserQuestQuestWavesResponseData
	{
		[MessagePackMember(0)]
		public string[] enemies;
	}
}
