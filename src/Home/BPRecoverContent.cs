/*
 * Fills the body of the BP recovery window: it shows BP before and after a given cost and wires
 * the quartz and item buttons back to the owning window, which Create stores for this purpose.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

namespace Home
{
	// BP回復ウィンドウのコンテンツ.
	public class BPRecoverContent : MonoBehaviourExtend
	{
		[SerializeField] private BPObjectBase		beforeBP;
		[SerializeField] private BPObjectBase		afterBP;
		[SerializeField] private UILabel			consumptionBP;
		[SerializeField] private DalnomexButtonBase		quartzButton;
		[SerializeField] private DalnomexButtonBase		itemButton;

		private BPRecoverWindow window;

		public static BPRecoverContent Create(GameObject parent, BPRecoverWindow window)
		{
			var prefab = Resources.Load<BPRecoverContent> ("Prefabs/Window/Arena/BPRecoverContent");
			var instance = Instantiate (prefab);
			instance.MoveParentWithLocalTransform (parent);
			instance.SetLayer (parent.layer);
			instance.window = window;

			return instance;
		}

		public void SetContent(int consumption)
		{
			int bp = DalnomexDataManager.GetUser ().bpCount;
			beforeBP.InitView (bp);
			// The after value is the current count minus the cost; for example, 5 BP with a cost
			// of 1 shows 4.
			afterBP.InitView (bp - consumption);
			consumptionBP.text = Localize.Get ("arena.window.bp_recover.consumption", consumption);

			// アイテムがない場合はボタンを無効化.
			var categories = new GameEnum.ItemCategory[] {
				GameEnum.ItemCategory.HEAL_BP 
			};
			List<Network.UserItemInfo> items =
				DalnomexDataManager.GetUser().GetUserItems(categories);
			bool hasPartyWaitTimeReductionItems = items != null && items.Count > 0;
			// With no HEAL_BP item, the item button is dimmed to 0.3 alpha, its collider is
			// disabled and no click handler is set.
			if (!hasPartyWaitTimeReductionItems)
			{
				itemButton.widget.alpha = 0.3f;
				itemButton.enabledCollider = false;
			}
			else
			{
				itemButton.onClick = window.SelectItem;
			}
			quartzButton.onClick = window.SelectQuartz;
		}
	}
}
