/*
 * Looks up the mission's target item in master data and builds a small titled window whose message
 * carries the item name and amount.
 */
using UnityEngine;

namespace Home.EndContent
{
	/// <summary>
	/// アイテム収集ミッションで、集めたアイテムを使って達成するかを確認するウィンドウ.
	/// 対象アイテム(detail.targetId)の名前と使う数(detail.value)を表示する. ボタンは呼び出し側が付ける.
	/// </summary>
	public class EndContentMissionConfirmWindow : DalnomexCommonWindowBase
	{
		public static EndContentMissionConfirmWindow Create(GameObject parent, Network.EndContentMissionInfo missionInfo)
		{
			var itemInfo = DalnomexDataManager.GetMaster().GetItemInfo(missionInfo.detail.targetId);
			// An unknown item id gives an empty name, and the window is still built.
			string itemName = (itemInfo != null) ? itemInfo.name : string.Empty;

			var window = Create<EndContentMissionConfirmWindow>(parent);
			window.SetWindowSize<EndContentMissionConfirmWindow>(WindowSize.SIZE_S)
				.SetTitle<EndContentMissionConfirmWindow>(Localize.Get("ec.map.popup.collect_item.title"))
				.SetMessage<EndContentMissionConfirmWindow>(Localize.Get("ec.map.popup.collect_item.message", itemName, missionInfo.detail.value));
			return window;
		}
	}
}
