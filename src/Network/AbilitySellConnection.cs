/*
 * Sells a list of ability ids for a given price plus a mission check, keeping the two replies in
 * _ResponseDto and _ResponseDto2. Both API methods are queued in the constructor, tagged 1 and 2,
 * with user base and ability data flagged for update, and Execute(true) starts the exchange right
 * away.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class AbilitySellConnection : Network.AbstractDalnomexApiConnection<Dalnomex.Api.AbilitySellResponseDto, Dalnomex.Api.MissionCheckResponseDto>
	{
		Dalnomex.Api.UserAbilityResponseDto userAbility;

		public AbilitySellConnection (List<string> abilityIds, int price, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			//アビリティ売却
			this.AddApiMethod(Dalnomex.Api.AbilitySellRequest.CreateAPI(abilityIds, price, (dto) =>
				{
					this._ResponseDto = dto;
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
