/*
 * Opens the given gift IDs and counts the gifts left in one run, storing the two replies in
 * _ResponseDto and _ResponseDto2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Opens gifts, then counts the gifts left; what a gift gives is refreshed.
	/// </summary>
	public class GiftOpenConnection : AbstractDalnomexApiConnection<GiftOpenResponseDto, GiftCountResponseDto>
	{
		public GiftOpenConnection(List<string> giftIds, ConnectionSuccess success) : base(success)
		{
			AddApiMethod(GiftOpenRequest.CreateAPI(giftIds, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(GiftCountRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 2));
			// The flags are ORed into one mask, so each flag added names one more kind of user
			// data for SetUpdateableApi.
			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserQuartz | UpdateableApi.UserCharacters | UpdateableApi.UserDress | UpdateableApi.UserAbility | UpdateableApi.UserCards | UpdateableApi.ItemList | UpdateableApi.UserKeyItem | UpdateableApi.UserAlbum, 0);
			Execute(true, false);
		}
	}
}
