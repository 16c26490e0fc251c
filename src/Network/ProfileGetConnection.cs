/*
 * Fetches the given user's profile through one API request and stores the response DTO in
 * _ResponseDto; constructing the object starts the request.
 */
using System.Collections;
using Dalnomex.Api;

namespace Network
{
/**
 * プロフィール取得コネクション
 */

public class ProfileGetConnection : AbstractDalnomexApiConnection<ProfileGetResponseDto>
{
    public ProfileGetConnection(string userId, ConnectionSuccess OnSuccess) : base(OnSuccess)
    {
		// The callback only records the DTO; reading it is left to code that runs after the
		// connection.
		AddApiMethod(ProfileGetRequest.CreateAPI(userId, (dto) =>{
			_ResponseDto = dto;
		}));

        Execute(false, false);
    }
    
    public override IEnumerator Connection(UnityEngine.MonoBehaviour executer)
    {
        yield return executer.StartCoroutine(base.Connection(executer));
		if (state == State.CANCEL)
		{
			yield break;
		}
        yield break;
    }
}
}
