/*
 * Requests the rates of one gacha series, passing the fixed-reward flag through unchanged, keeps
 * the reply in _ResponseDto and starts from its constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The appearance rates of a gacha series.
	/// </summary>
	public class GachaAppearanceRateConnection : AbstractDalnomexApiConnection<GachaAppearanceRateResponseDto>
	{
		public GachaAppearanceRateConnection(string gachaSeriesId, bool isFixedReward, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(GachaAppearanceRateRequest.CreateAPI(gachaSeriesId, isFixedReward, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}
