/*
 * Resets one ability by id through a single API call whose reply goes into _ResponseDto. The
 * constructor flags user base, ability and item list data for update and starts at once, and
 * Connection just runs the base coroutine.
 */
using System.Collections;

namespace Network
{
	public class AbilityResetConnection : Network.AbstractDalnomexApiConnection<Dalnomex.Api.AbilityResetResponseDto>
	{
		public AbilityResetConnection (string abilityId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			//アビリティリセット
			this.AddApiMethod(Dalnomex.Api.AbilityResetRequest.CreateAPI(abilityId, (dto) =>
				{
					this._ResponseDto = dto;
				}, 1));
			
			this.SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserAbility | UpdateableApi.ItemList);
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
