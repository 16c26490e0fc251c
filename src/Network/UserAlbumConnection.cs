/*
 * Reads the card album with one request. Once the base success handling passes, it hands the
 * answer to the data manager, so callers find the album there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Reads the card album and keeps it in the data manager.
	/// </summary>
	public class UserAlbumConnection : AbstractDalnomexApiConnection<UserAlbumResponseDto>
	{
		public UserAlbumConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(UserAlbumRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}

		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			// When the base reports failure, this returns before the update, so the data manager
			// keeps its earlier album.
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}
			DalnomexDataManager.Instance.UpdateUserAlbum(_ResponseDto);
			return true;
		}
	}
}
