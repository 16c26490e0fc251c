using TalsaRa;

using GameEnum;

namespace Home
{
	/// <summary> 表示遷移時のパラメータクラス </summary>
	public class ArenaConfirmParameter : IDisplayChangeParameter
	{
		#region Constructor

		/// <summary> コンストラクタ </summary>
		public ArenaConfirmParameter( ArenaRivalParameter param ) : base() {
			rivalParam = param;
		}
		/// <summary> コンストラクタ </summary>
		public ArenaConfirmParameter( ArenaRivalParameter param, GameEnum.DeckType deck ) : base() {
			rivalParam = param;
			deckType = deck;
		}

		#endregion

		#region public property

		/// <summary> ライバル情報 </summary>
		public ArenaRivalParameter rivalParam { get; set; }

		/// <summary> デッキインデックス </summary>
		public DeckType? deckType { get; set; }

		#endregion
	}
}
