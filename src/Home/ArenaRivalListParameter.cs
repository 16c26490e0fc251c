using System.Collections.Generic;
using TalsaRa;
using Network;

namespace Home
{
	/// <summary>
	/// アリーナの対戦相手リストに渡すパラメータ
	/// </summary>
	public class ArenaRivalListParameter : IDisplayChangeParameter
	{
		/// <summary>
		/// リスト
		/// </summary>
		public List<ArenaRivalInfo> RivalList { set; get; }
	}
}
