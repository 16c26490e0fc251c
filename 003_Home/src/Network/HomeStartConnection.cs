using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Start of the home screen: the login bonus of today (kept in the data manager) and the mission check.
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
