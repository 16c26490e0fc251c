using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// One page of the gift box, as the setting filters and sorts it.
	/// </summary>
	public class GiftSortListConnection : AbstractDalnomexApiConnection<GiftSortListResponseDto>
	{
		public GiftSortListConnection(GiftSortListConnectionSetting setting, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(GiftSortListRequest.CreateAPI(setting.limit, setting.offset, setting.giftSortType.ToString(), setting.giftType.ToString(), setting.order.ToString(), setting.cardRarities, setting.abilityRarities, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}
