using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Start of the home screen: the login bonus of today (kept in the data manager), the mission check, the favorite
	/// characters and the user's trainings with the training menus and cheers (my page's training icon and the training
	/// screen's parts read them from the data manager as they start).
	/// </summary>
	public class HomeStartConnection : AbstractDalnomexApiConnection<MissionCheckResponseDto>
	{
		private LoginbonusCheckResponseDto _loginbonus;
		private UserTrainingResponseDto _userTraining;
		private TrainingListResponseDto _trainingList;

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
			AddApiMethod(UserTrainingRequest.CreateAPI((dto) =>
			{
				_userTraining = dto;
			}, 1));
			AddApiMethod(TrainingListRequest.CreateAPI((dto) =>
			{
				_trainingList = dto;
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
			return DalnomexDataManager.GetTrainingInfo().Update(_trainingList.trainings) &&
				DalnomexDataManager.GetTrainingInfo().Update(_trainingList.cheers) &&
				DalnomexDataManager.GetTrainingInfo().Update(_trainingList.frames) &&
				DalnomexDataManager.GetTrainingInfo().Update(_userTraining.training);
		}
	}
}
