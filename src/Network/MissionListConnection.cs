using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The missions and how far the player is in them.
	/// </summary>
	public class MissionListConnection : AbstractDalnomexApiConnection<MissionListResponseDto>
	{
		public MissionListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(MissionListRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}
