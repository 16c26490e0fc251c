/*
 * Loads the quest banner list and, when EventHelper gives a non-empty current event id, that
 * event's data in the same connection, storing them in _ResponseDto and _ResponseDto2.
 */
using System.Collections;
using Dalnomex.Api;
using Home.Event;

namespace Network
{
/**
 * イベントクエストバナーリストコネクション
 */

public class QuestBannerListConnection : AbstractDalnomexApiConnection<QuestBannerListResponseDto, EventGetResponseDto>
{
    public QuestBannerListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
    {
		AddApiMethod(QuestBannerListRequest.CreateAPI((dto) =>{
			_ResponseDto = dto;
		}));

		string eventId = EventHelper.GetCurrentEventId();
		// With no current event id, only the banner request is queued, so _ResponseDto2 is never
		// assigned and readers must allow for that.
		if (!string.IsNullOrEmpty(eventId))
		{
			AddApiMethod(EventGetRequest.CreateAPI(eventId, (dto) => {
				_ResponseDto2 = dto;
			}));
		}

		//前画面のClose待ちにして、画面の生成を回避する
		Execute(true, false);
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
