using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// 闘技場のライバル情報: from the rival list, or the one rival of an arena end (one card set).
	/// </summary>
	public class ArenaRivalInfo
	{
		public ArenaRivalInfo(ArenaGetRivalsRivalsResponseData dto)
		{
			userId = dto.user_id;
			name = dto.name;
			rank = dto.rank;
			gradeId = dto.grade_id;
			sum = dto.sum;
			average = dto.average_level;
			cards = new List<ArenaRivalsCardsInfo>();
			if (dto.cards != null)
			{
				foreach (var card in dto.cards)
				{
					cards.Add(new ArenaRivalsCardsInfo(card));
				}
			}
		}

		public ArenaRivalInfo(ArenaEndRivalResponseData dto)
		{
			userId = dto.user_id;
			name = dto.name;
			rank = dto.rank;
			gradeId = dto.grade_id;
			average = dto.average_level;
			cards = new List<ArenaRivalsCardsInfo>();
			if (dto.card != null)
			{
				cards.Add(new ArenaRivalsCardsInfo(dto.card));
			}
		}

		public string userId { get; private set; }
		public string name { get; private set; }
		public int rank { get; private set; }
		public string gradeId { get; private set; }

		/// <summary>
		/// カードの平均Lv
		/// </summary>
		public int average { get; private set; }

		/// <summary>
		/// デッキのカードLvの合計
		/// </summary>
		public int sum { get; private set; }

		/// <summary>
		/// デッキのカード (先頭がリーダー)
		/// </summary>
		public List<ArenaRivalsCardsInfo> cards { get; private set; }
	}
}
