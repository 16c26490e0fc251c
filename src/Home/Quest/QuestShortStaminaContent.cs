/*
 * Shows stamina before and after a quest's cost, and lets the player refill stamina with an item
 * or with quartz. Create stores the owning window, and SetContent binds the two buttons to that
 * window's handlers, so Create has to run before SetContent.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Quest
{
	/// <summary>
	/// スタミナショート時のMissionConsumptionを表示するコンテンツ
	/// </summary>
	public class QuestShortStaminaContent : MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel beforeStamina;

		[SerializeField]
		private UILabel afterStamina;

		[SerializeField]
		private UILabel consumptionStamina;

		[SerializeField]
		private DalnomexButtonBase quartzButton;

		[SerializeField]
		private DalnomexButtonBase itemButton;

		/// <summary>
		/// The owning window. Set only in Create, and used for the button callbacks.
		/// </summary>
		QuestShortStaminaWindow window;

		public static QuestShortStaminaContent Create(GameObject parent, QuestShortStaminaWindow window)
		{
			var content = GameObject.Instantiate(Resources.Load<QuestShortStaminaContent>("Prefabs/Window/Quest/QuestShortStaminaContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			content.window = window;
			return content;
		}

		public void SetContent(int consumption)
		{
			// スタミナ
			int stamina = DalnomexDataManager.GetUser().lifeCount;
			beforeStamina.text = stamina.ToString();

			// The cost is not limited here. With 12 stamina and a cost of 20, the label shows -8.
			afterStamina.text = (stamina - consumption).ToString();

			// 消費スタミナ
			consumptionStamina.text = Localize.Get("home.quest.stamina_window.consumption", consumption);


			// アイテム
			var items = DalnomexDataManager.GetUser().GetUserItems(GameEnum.ItemCategory.HEAL_STAMINA);
			// A null item list counts as having no items.
			var isHaveItem = items != null && items.Count > 0;
			if (!isHaveItem)
			{
				// With no healing items the button is dimmed to 30% opacity and its collider is
				// turned off, so it stays visible but ignores taps.
				itemButton.widget.alpha = 0.3f;
				itemButton.enabledCollider = false;
			}
			else
			{
				itemButton.onClick = window.SelectItem;
			}

			// クォーツ
			quartzButton.onClick = window.SelectQuartz;

		}
	}
}
