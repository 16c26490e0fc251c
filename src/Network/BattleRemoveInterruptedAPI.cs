/*
 * Defines the endpoint and connection that discard interrupted battle data, sending the same four
 * body fields as the check request. On a server error, only the user.notFound code goes to the
 * base error handling; any other code is logged and an empty coroutine is returned in its place.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;


namespace Network
{
	public class BattleRemoveInterruptedAPI : AbstNonLoginApi<BattleRemoveInterruptedResponseDto>
	{
		public override string path { get { return "/removeInterruptedData"; } }
	}

	public class BattleRemoveInterruptedConnection : NonLoginConnectionBase<BattleRemoveInterruptedAPI, BattleRemoveInterruptedResponseDto>
	{
		protected string _arenaToken;
		protected string _questToken;

		public BattleRemoveInterruptedConnection (string arenaToken, string questToken) : base (false)
		{
			_arenaToken = arenaToken;
			_questToken = questToken;
		}

		public override System.Collections.Generic.Dictionary<string, string> bodyParameter {
			get {
				System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string> ();
				dic.Add ("token", CAB.SybeVik.UserToken);
				dic.Add ("arena_token", _arenaToken);
				dic.Add ("quest_token", _questToken);
				dic.Add ("game_uid", GalleTec.API.GetUserInfo ().uid);
				return dic;
			}
		}

		/// <summary>
		/// Returning EmptyCoroutine skips the base error path entirely for every code except
		/// user.notFound.
		/// </summary>
		protected override IEnumerator OnDalnomexError (DalnomexConnectionError error)
		{
			// 中断情報破棄では user.notFound だった場合は単純に失敗できる
			if (error.Code == "user.notFound") {
				return base.OnDalnomexError (error);
			}

			// 仮でログを出して破棄成功に見せかける
			using (LoggerManager.StartEncrypt ()) {
				LoggerManager.logger.LogFormat (LogType.Log, "{0}, code:{1}, detail:{2}", GetType ().Name, error.Code, error.Error.detail);
			}
			return EmptyCoroutine ();
		}

	}
}
