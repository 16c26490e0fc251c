/*
 * Converts a rival's main card and sub cards into UserCardInfo objects, taking either the rival
 * list response or the battle-end rival data.
 */
using Dalnomex.Api;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// ライバルのメンバー情報
	/// </summary>
	public class ArenaRivalsCardsInfo
	{
		public ArenaRivalsCardsInfo(ArenaGetRivalsRivalsCardsResponseData dto)
		{
			this.main = new UserCardInfo(dto.main);
			this.sub = new List<UserCardInfo>();

			// sub is created before this check, so a null sub array leaves an empty list rather
			// than null.
			if (dto.sub == null){ return; }

			foreach(var response in dto.sub)
			{
				this.sub.Add(new UserCardInfo(response));
			}
		}

		public ArenaRivalsCardsInfo(ArenaEndRivalCardResponseData dto)
		{
			this.main = new UserCardInfo(dto.main);
			this.sub = new List<UserCardInfo>();

			if (dto.sub == null){ return; }

			foreach(var response in dto.sub)
			{
				this.sub.Add(new UserCardInfo(response));
			}
		}
			

		/// <summary>
		/// メインカード
		/// </summary>
		public UserCardInfo main { get; private set; }


		/// <summary>
		/// サブカード
		/// </summary>
		public List<UserCardInfo> sub { get; private set; }
	}
}
