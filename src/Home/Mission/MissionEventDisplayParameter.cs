using TalsaRa;
using Network;

namespace Home.Mission
{
	/**
	  * 【ホーム画面】クエストの変更時に渡されるParameter
	  */
	public class MissionEventDisplayParameter : IDisplayChangeParameter
	{
		/**
		  * イベントID(あるなし可変)
		  */
		public string eventId { get; set; }
		/**
		 * クエストID(あるなし可変)。指定時は詳細画面を自動的に表示する
		 */
		public string missionId { get; set; }

		/**
		 * イベント情報(あるなし可変)
		 */
		public MissionListEventInfo eventInfo { get; set; }

		/** 戻る先 */
		public IDisplayChangeParameter ReturnParam { get; set; }
	}
}
