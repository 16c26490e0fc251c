/*
 * Assigns a list of abilities to one character id and adds a mission check, with the replies
 * stored in _ResponseDto and _ResponseDto2. The constructor queues both calls, tagged 1 and 2,
 * marks user character and ability data as updatable and starts the connection itself. Connection
 * runs the base coroutine and ends there whether or not the state became CANCEL.
 */
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	public class AbilitySetConnection : Network.AbstractDalnomexApiConnection<Dalnomex.Api.AbilitySetResponseDto, Dalnomex.Api.MissionCheckResponseDto>
	{
		Dalnomex.Api.UserAbilityResponseDto ability;
		
		Dalnomex.Api.UserCharacterResponseDto character;

		public AbilitySetConnection (string characterId, List<Dalnomex.Api.AbilitySetAbilitiesDto> abilities, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			//アビリティセット
			this.AddApiMethod(Dalnomex.Api.AbilitySetRequest.CreateAPI(characterId, abilities, (dto) =>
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
