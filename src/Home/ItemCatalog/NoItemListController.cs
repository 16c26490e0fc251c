/*
 * Shows or hides an area holding a localized no-matching-items message. Show fills the label and
 * turns the area on, while Hide only turns it off.
 */
using UnityEngine;
namespace Home.ItemCatalog {
	
	public class NoItemListController : MonoBehaviour {

		[SerializeField]
		private GameObject _noItemMessageArea;
		[SerializeField]
		private UILabel _noItemMessageLabel;

		/// <summary>
		/// 一致するアイテムがないが表示
		/// </summary>
		public void Show() {
			_ShowNoItemMessage();
			_SetActiveNoItemMessage(true);
		}

		public void Hide() {
			_SetActiveNoItemMessage(false);
		}

		private void _ShowNoItemMessage() {
			Debug.Log("ShowNoItemMessage");
			_SetActiveNoItemMessage(true);
			// The text is reassigned on every Show, so it follows the current localization.
			_noItemMessageLabel.text = Localize.Get("item_catalog.no_item.message");
		}
		private void _SetActiveNoItemMessage(bool active) {
			_noItemMessageArea.SetActive(active);
		}

	}

}
