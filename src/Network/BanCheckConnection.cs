/*
 * Checks the user's ban status, keeps the response and its parsed ban type, and once the base
 * connection coroutine ends, may show a ban or warning window and wait until it is closed. The
 * read-only properties read straight from _ResponseDto, so they are only valid after the response
 * callback has run.
 */
using UnityEngine;
using System.Collections;

namespace Network
{


	public class BanCheckConnection : AbstractDalnomexApiConnection<Dalnomex.Api.UserBanResponseDto>
	{

		private Dalnomex.Api.UserBanResponseDto userBanResponseDto;


		public BanCheckConnection (AbstractDalnomexApiConnection<Dalnomex.Api.UserBanResponseDto>.ConnectionSuccess OnSuccess) : base (OnSuccess) {
			AddApiMethod(Dalnomex.Api.UserBanRequest.CreateAPI (
				(Dalnomex.Api.UserBanResponseDto dto) => {
					_ResponseDto = dto;
					banType = GameEnumExtend.Parse<GameEnum.BanType>(_ResponseDto.ban_type);
			}, 0));
			Execute (false, false);
		}


		public GameEnum.BanType banType { get; set; }
		public string banMessage { get { return _ResponseDto.ban_message; } }
		public bool mark { get { return _ResponseDto.mark; } }
		public ulong termStart { get { return _ResponseDto.term.start; } }
		public ulong termEnd { get { return _ResponseDto.term.end; } }

		public override IEnumerator Connection (MonoBehaviour executer)
		{
			yield return executer.StartCoroutine (base.Connection (executer));

			bool windowOpenNow = false;

			if (banType == GameEnum.BanType.BAN) {

				// ここで判定してやることで、不必要なタイミングでのBAN時の遷移が抑えられる
				if (termEnd != 0 && termEnd <= DalnomexDataManager.GetTimeInfo ().Now) {
					// A ban with a nonzero end term that is not after GetTimeInfo().Now counts as
					// over: termEnd 100 with Now 150 becomes NORMAL and opens no window, while
					// termEnd 0 never counts as expired.
					banType = GameEnum.BanType.NORMAL;
				} else {
					windowOpenNow = true;
					var window = CreateBanWindow (new DalnomexConnectionError.BanInfo (true, banMessage, termStart, termEnd));
					window.window.OnCloseAction = () => {
						windowOpenNow = false;
						window.Destroy ();
					};
				}
			} else if (banType == GameEnum.BanType.WARN && !mark) {

				windowOpenNow = true;
				var window = CreateBanWindow (new DalnomexConnectionError.BanInfo (false, banMessage, 0, 0));
				window.window.OnCloseAction = () => {
					windowOpenNow = false;
					window.Destroy ();
				};
			}

			// The close action clears windowOpenNow, so this wait holds the coroutine until the
			// window is dismissed; if no window was opened it passes at once.
			yield return new WaitWhile (() => windowOpenNow);

		}
	}
}
