/*
 * Sends the VR karaoke start request for the given id as soon as the object is constructed; the
 * callback stores the answer in _ResponseDto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Starts a VR karaoke.
	/// </summary>
	public class VRKaraokeStartConnection : AbstractDalnomexApiConnection<VrkaraokeStartResponseDto>
	{
		public VRKaraokeStartConnection(string vrKaraokeId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(VrkaraokeStartRequest.CreateAPI(vrKaraokeId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(true, false);
		}
	}
}
