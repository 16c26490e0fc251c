/*
 * Sends one supporter-check API request from the constructor, saving the reply DTO; the Connection
 * override waits for the base run, then stops if cancelled.
 */
using System.Collections;
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
public class SupporterCheckConnection : AbstractDalnomexApiConnection<SupporterCheckResponseDto>
{
    public SupporterCheckConnection(ConnectionSuccess OnSuccess)
        : base(OnSuccess)
    {
        AddApiMethod(SupporterCheckRequest.CreateAPI(dto => { _ResponseDto = dto; }, 1));
        Execute(true, false);
    }

    public override IEnumerator Connection(MonoBehaviour executer)
    {
        // Runs the base request coroutine on the executer and waits for it to finish before
        // checking for cancellation.
        yield return executer.StartCoroutine(base.Connection(executer));
        if (state == State.CANCEL) yield break;
    }
}
}
