/*
 * Requests the tutorial's asset list as soon as the object is constructed; the callback stores the
 * answer in _ResponseDto for the base connection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The assets the tutorial downloads.
	/// </summary>
	public class TutorialAssetListConnection : AbstractDalnomexApiConnection<TutorialAssetListResponseDto>
	{
		public TutorialAssetListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TutorialAssetListRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}
