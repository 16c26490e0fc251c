/*
 * Holds the data behind one rival row: the rival info, the gain-up level border computed by
 * ArenaRivalDisplay, and the long-press action for card icons. It treats info.cards[0] as the
 * leader and the remaining entries as the party, and maps an icon slot number back to a card.
 */
using TalsaRa;
using Network;
using System.Collections.Generic;

namespace Home
{
    /// <summary>
    /// アリーナ対戦相手情報一覧の仮想情報セル
    /// </summary>
    public class ArenaRivalListVirtualCell : TalsaRa.ListVirtualCellBase
    {
		#region Property / Field

		/// <summary>
		/// 対戦相手情報
		/// </summary>
		public ArenaRivalInfo info;

		/// <summary>
		/// ゲイン・アップ達成の基準となる総カードレベル
		/// </summary>
		public int gainUpTotalLevelBorder;

		/// <summary>
		/// カードのロングプレス時処理
		/// </summary>
		System.Action<UserCardInfo> _iconLongPress;

		#endregion

		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="index">ソートインデックス</param>
		/// <param name="info">対戦相手情報</param>
		/// <param name="level">ゲイン・アップ達成の基準となる総カードレベル</param>
		/// <param name="iconLongPress">カードのロングプレス時処理</param>
		public ArenaRivalListVirtualCell(int index, ArenaRivalInfo info, int level, System.Action<UserCardInfo> iconLongPress)
		{
			this.Index = index;
			this.info = info;
			this.gainUpTotalLevelBorder = level;
			this._iconLongPress = iconLongPress;
		}

		public UserCardInfo GetLeaderCardInfo()
		{
			// Requires at least one entry in info.cards.
			ArenaRivalsCardsInfo cards = info.cards[0];
			return cards.main;
		}

		public List<UserCardInfo> GetPartyCardsInfo()
		{
			List<UserCardInfo> icons = new List<UserCardInfo>();
			// Starts at 1 because entry 0 is the leader; only each entry's main card is returned.
			for (int i = 1; i < info.cards.Count; i++)
			{
				icons.Add(info.cards[i].main);
			}
			return icons;
		}

		public int GetPartyTotalLevel()
		{
			return info.sum;
		}

		public int GetDeckAllCardsCount()
		{
			int subNum = 0;
			for(int i = 0; i < info.cards.Count; ++i)
			{
				// Each entry counts its main card plus its subs; 4 entries with 3 subs each give 4
				// × (3 + 1) = 16.
				subNum += info.cards[i].sub.Count + 1;
			}

			return subNum;
		}

		public void OnIconLongPress(int index)
		{
			// 0 is the leader, n is party card n - 1, and indexes outside the party are ignored.
			if(index == 0)
			{
				_iconLongPress(GetLeaderCardInfo());
			}
			else
			{
				List<UserCardInfo> icons = GetPartyCardsInfo();
				if (index > 0 && index - 1 < icons.Count)
				{
					_iconLongPress(icons[index-1]);
				}
			}
		}
		#endregion
    }
}
