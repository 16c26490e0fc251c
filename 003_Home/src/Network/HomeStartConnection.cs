using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Start of the home screen: the login bonus of today (kept in the data manager), the mission check and the
	/// favorite characters that my page shows.
	/// </summary>
	public class HomeStartConnection : AbstractDalnomexApiConnection<MissionCheckResponseDto>
	{
		private LoginbonusCheckResponseDto _loginbonus;

		public HomeStartConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(LoginbonusCheckRequest.CreateAPI((dto) =>
			{
				_loginbonus = dto;
			}, 0));
			AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			SetUpdateableApi(UpdateableApi.FavoriteList);
			Execute(true, false);
		}

		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}
			DalnomexDataManager.Instance.UpdateLoginbonusCheck(_loginbonus);
			return true;
		}
	}
}
