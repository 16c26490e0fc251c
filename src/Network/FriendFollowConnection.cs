using System;
using System.Collections;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Follows a user, then checks the missions. onFailed runs when the connection ends without
	/// success.
	/// </summary>
	public class FriendFollowConnection : AbstractDalnomexApiConnection<FriendFollowResponseDto, MissionCheckResponseDto>
	{
		private Action _onFailed;

		public FriendFollowConnection(string userId, ConnectionSuccess OnSuccess, Action onFailed = null) : base(OnSuccess)
		{
			_onFailed = onFailed;
			AddApiMethod(FriendFollowRequest.CreateAPI(userId, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 2));
			Execute(true, false);
		}

		protected override IEnumerator _Execute(MonoBehaviour executer)
		{
			yield return base._Execute(executer);
			if (!IsSuccess && _onFailed != null)
			{
				_onFailed();
			}
		}

		// A full follow list: sending it again answers the same, so its window ends the follow (onFailed runs).
		protected override DalnomexConnectionError.ErrorResultHandler GetErrorResultHandler()
		{
			return (string code) => code == NetworkErrorDefine.FRIEND_FOLLOW_LIMIT ? ConnectionResult.Cancel : ConnectionResult.None;
		}
	}
}
