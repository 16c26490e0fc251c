using TalsaRa;
using GameEnum;

namespace Home.Mission
{
	/**
	  * 【ホーム画面】クエストの変更時に渡されるParameter
	  */
	public class MissionDetailParameter : IDisplayChangeParameter
	{
		/**
		  * クエストの種類
		  */
		public MissionType missionType { get; set; }
	}
}
