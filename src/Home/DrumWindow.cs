/*
 * Builds a common window that lists consecutive integers as clickable items, with one factory each
 * for the month, day, hour and minute ranges. Create loads the item prefab, stacks the items in a
 * column and wires each click to OnSelect. OnSelect passes the chosen item to the stored callback
 * and then closes the window.
 */
using System;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// 月・日・時・分を縦に並べた項目から1つ選ぶウィンドウ. 選ぶとコールバックを呼んで閉じる.
	/// </summary>
	public class DrumWindow : DalnomexCommonWindowBase
	{
		private static readonly string ITEM_PREFAB = "Prefabs/Window/ContactForm/DrumItem";

		// 項目の間隔
		private const float ITEM_INTERVAL = 60f;

		private Action<DrumItem> _onSelect;

		public static DrumWindow CreateMonthWindow(GameObject parent, Action<DrumItem> onSelect)
		{
			return Create(parent, "contact_form.drum.month", 1, 12, onSelect);
		}

		public static DrumWindow CreateDayWindow(GameObject parent, Action<DrumItem> onSelect)
		{
			return Create(parent, "contact_form.drum.day", 1, 31, onSelect);
		}

		public static DrumWindow CreateHourWindow(GameObject parent, Action<DrumItem> onSelect)
		{
			return Create(parent, "contact_form.drum.hour", 0, 23, onSelect);
		}

		public static DrumWindow CreateMinuteWindow(GameObject parent, Action<DrumItem> onSelect)
		{
			return Create(parent, "contact_form.drum.minute", 0, 59, onSelect);
		}

		/// <summary>
		/// first～lastの値を1つずつ項目にする
		/// </summary>
		private static DrumWindow Create(GameObject parent, string titleKey, int first, int last, Action<DrumItem> onSelect)
		{
			DrumWindow window = Create<DrumWindow>(parent);
			window._onSelect = onSelect;
			window.SetWindowSize<DrumWindow>(WindowSize.SIZE_M)
				.SetTitle<DrumWindow>(Localize.Get(titleKey))
				.AddButton<DrumWindow>(ButtonType.SINGLE_CLOSE, window.Close);

			var prefab = Resources.Load<DrumItem>(ITEM_PREFAB);
			// Both bounds are inclusive, so the day window always makes 31 items whatever the
			// month.
			for (int value = first; value <= last; value++)
			{
				DrumItem item = Instantiate(prefab);
				item.MoveParentWithLocalTransform(window.gameObject);
				// Items step downward by ITEM_INTERVAL from the first value. Example: in the hour
				// window, value 3 sits at y = -180.
				item.transform.localPosition = new Vector3(0f, -ITEM_INTERVAL * (value - first), 0f);
				item.Setup(value.ToString());
				// item is declared inside the loop, so each lambda captures its own item rather
				// than the last one.
				item.onClick = () => window.OnSelect(item);
			}

			return window;
		}

		private void OnSelect(DrumItem item)
		{
			if (_onSelect != null)
			{
				_onSelect(item);
			}
			// The window closes even when no callback was given.
			Close();
		}
	}
}
