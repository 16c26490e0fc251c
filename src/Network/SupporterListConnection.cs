/*
 * Sends a supporter-list API request for a named deck with two bot flags from the constructor,
 * saving the reply DTO.
 */
using System.Collections;
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
public class SupporterListConnection : AbstractDalnomexApiConnection<SupporterListResponseDto>
{
    /// <summary>
    /// The default form asks for DECK1, passed as its enum name, with both bot flags off.
    /// </summary>
    public SupporterListConnection(ConnectionSuccess OnSuccess)
        : this(GameEnum.DeckType.DECK1.ToString(), false, false, OnSuccess)
    {
    }

    public SupporterListConnection(string deckName, bool isTutorialBot, bool isForceBot, ConnectionSuccess OnSuccess)
        : base(OnSuccess)
    {
        AddApiMethod(SupporterListRequest.CreateAPI(deckName, isTutorialBot, isForceBot, dto => { _ResponseDto = dto; }));
        // Unlike the story-start and supporter-check connections, this passes false as the first
        // Execute flag.
        Execute(false, false);
    }

    public override IEnumerator Connection(MonoBehaviour executer)
    {
        // Waits for the base request coroutine to finish before the cancel check.
        yield return executer.StartCoroutine(base.Connection(executer));
        if (state == State.CANCEL) yield break;
    }
}
}
