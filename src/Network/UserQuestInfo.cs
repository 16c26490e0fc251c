/*
 * Exposes the user's quest record, reading the stage id, supporter id, quest token and time
 * straight from the stored response data on each access.
 */
using System;

namespace Network
{
	public class UserQuestInfo
	{
		public UserQuestInfo( Dalnomex.Api.UserQuestQuestResponseData dto )
		{
			this.dto = dto;
		}

		Dalnomex.Api.UserQuestQuestResponseData dto { get; set; }

		public string stageId
		{
			get { return dto.stage_id; }
		}

		public GameEnum.Difficulty difficulty { get; private set; }

		public string supporterId
		{
			get { return dto.supporter_id; }
		}

		public string questToken
		{
			get { return dto.quest_token; }
		}

		public UInt64 time
		{
			get { return dto.time; }
		}
	}
}
