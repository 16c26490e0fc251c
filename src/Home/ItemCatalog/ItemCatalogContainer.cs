/*
 * Initializes the item list, then shows either the list or an empty-list view depending on whether
 * any items exist. AppearListAnimation and SetActiveItemScroll pass straight through to the item
 * list controller.
 */
using System.Collections;
using Dalnomex;
using Network;
using UnityEngine;

namespace Home.ItemCatalog
{
	public class ItemCatalogContainer : MonoBehaviour
	{
		[SerializeField]
		private ItemListController _itemListController;

		[SerializeField]
		private NoItemListController _noitemListController;

		public IEnumerator Initialize(System.Action<UserItemInfo> onSwitchDisplayBlack)
		{
			yield return StartCoroutine(_itemListController.Initialize(base.gameObject, onSwitchDisplayBlack));
			if (_itemListController.HasItemList)
			{
				_noitemListController.Hide();
			}
			else
			{
				_noitemListController.Show();
				yield break;
			}
			// This is wired only when items exist. Once the list reports it has emptied, the
			// no-item view is shown; when there are no items at all, Initialize stops earlier with
			// that view already shown.
			_itemListController.OnItemEmpty = ShowItemEmpty;
			_itemListController.ActiveList(false);
		}

		public void AppearListAnimation()
		{
			_itemListController.AppearListAnimation();
		}

		public void SetActiveItemScroll(bool active)
		{
			_itemListController.SetActiveItemScroll(active);
		}

		private void ShowItemEmpty()
		{
			_noitemListController.Show();
		}
	}
}
