/*
 * Sends an unset-all ability request through one parameterless API call tagged 0, keeps its reply
 * in _ResponseDto and flags only user character data for update. Unlike the other ability
 * connections, it takes no success callback.
 */
using System.Collections;

namespace Network
{
	public class AbilityUnsetAllConnection : Network.AbstractDalnomexApiConnection<Dalnomex.Api.AbilityUnsetAllResponseDto>
	{
		public AbilityUnsetAllConnection ()
		{
			//アビリティ全解除
			this.AddApiMethod(Dalnomex.Api.AbilityUnsetAllRequest.CreateAPI((dto) =>
				{
					this._ResponseDto = dto;
				}, 0));
			
			this.SetUpdateableApi(UpdateableApi.UserCharacters);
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
