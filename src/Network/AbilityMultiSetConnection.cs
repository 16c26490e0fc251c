/*
 * Sends a list of ability assignments in one request plus a mission check, storing their replies
 * in _ResponseDto and _ResponseDto2. The constructor queues both API methods, tagged 1 and 2,
 * flags user character and ability data for update and starts the connection straight away.
 * Connection adds nothing after the base coroutine, since it stops there whether cancelled or not.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class AbilityMultiSetConnection : Network.AbstractDalnomexApiConnection<Dalnomex.Api.AbilityMultiSetResponseDto, Dalnomex.Api.MissionCheckResponseDto>
	{
		Dalnomex.Api.UserAbilityResponseDto ability;
		
		Dalnomex.Api.UserCharacterResponseDto character;

		public AbilityMultiSetConnection (List<Dalnomex.Api.AbilityMultiSetListDto> abilitiesList, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			//アビリティ一括セット
			this.AddApiMethod(Dalnomex.Api.AbilityMultiSetRequest.CreateAPI(abilitiesList, (dto) =>
				{
					this._ResponseDto = dto;
				}, 1));
			
			this.AddApiMethod(Dalnomex.Api.MissionCheckRequest.CreateAPI((dto) =>
				{
					this._ResponseDto2 = dto;
					
				}, 2));
			
			this.SetUpdateableApi(UpdateableApi.UserCharacters | UpdateableApi.UserAbility);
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
