/*
 * Builds the request body for the interrupted-data check from the arena and quest tokens given at
 * construction, plus the user token and the uid from GetUserInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using CAB;
using TalsaRa;

namespace Network
{
	public class BattleCheckInterruptedConnection : NonLoginConnectionBase<BattleCheckInterruptedAPI, BattleCheckInterruptedResponseDto>
	{
		protected string _arenaToken;
		protected string _questToken;

		public BattleCheckInterruptedConnection (string arenaToken,string questToken) : base (false)
		{
			_arenaToken = arenaToken;
			_questToken = questToken;
		}

		/// <summary>
		/// A new dictionary is built on each read, so the user token and uid are taken at that
		/// moment.
		/// </summary>
		public override Dictionary<string, string> bodyParameter { get {
			Dictionary<string, string> dic = new Dictionary<string, string> ();
			dic.Add ("token", SybeVik.UserToken);
			dic.Add ("arena_token", _arenaToken);
			dic.Add ("quest_token", _questToken);
			dic.Add ("game_uid",GalleTec.API.GetUserInfo ().uid);
			return dic;
		}}

	}

}
