/*
 * Runs an ability enhance request for one ability id plus a mission check, with the two replies
 * stored in _ResponseDto and _ResponseDto2. The constructor queues both API methods, tagged 1 and
 * 2, flags user base and ability data for update and calls Execute(true) at once. Connection only
 * runs the base coroutine, since its cancel check ends it either way.
 */
using System.Collections;

namespace Network
{
	public class AbilityEnhanceConnection : Network.AbstractDalnomexApiConnection<Dalnomex.Api.AbilityEnhanceResponseDto, Dalnomex.Api.MissionCheckResponseDto>
	{
		Dalnomex.Api.UserAbilityResponseDto ability { get; set; }

		public AbilityEnhanceConnection (string abilityId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			//アビリティ強化
			this.AddApiMethod(Dalnomex.Api.AbilityEnhanceRequest.CreateAPI(abilityId, (dto) =>
			{
				this._ResponseDto = dto;
			//アビリティの強化は育成なのでミッションのバッチが走る。
			}, 1));
			
			this.AddApiMethod(Dalnomex.Api.MissionCheckRequest.CreateAPI((dto) =>
			                                                         {
				this._ResponseDto2 = dto;
				
			}, 2));
			
			this.SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserAbility);
			this.Execute(true);                               
		}

		public override IEnumerator Connection (UnityEngine.MonoBehaviour executer)
		{
			yield return executer.StartCoroutine(base.Connection(executer));
			if (this.state == AbstractDalnomexNetworkConnectionBase.State.CANCEL)
			{
				//途中でキャンセルされた場合
				yield break;
			}
		}
	}
}
