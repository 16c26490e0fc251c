/*
 * Works as a drop-down. A current-value button sits over a scroll panel, and the panel holds value
 * buttons cloned from an inactive prefab into a grid. Every button's click goes through
 * _OnSelected. That method flips the open state, shows or hides the panel, copies the clicked
 * label to the current button and hides that button while the panel is open.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Sandbox {
	public class ScrollablePopupList : MonoBehaviourExtend {
		[SerializeField]
		private ScrollablePopupButton _buttonPrefab;
		[SerializeField]
		private UIDragScrollView _draggingArea;
		[SerializeField]
		private UIScrollView _valuePanel;
		[SerializeField]
		private ScrollablePopupButton _currentValueButton;
		private UIGrid _valueGrid;
		private bool _showValues;
		private readonly List<ScrollablePopupButton> _valueButtonList = new List<ScrollablePopupButton>();

		public string value {
			get { return _currentValueButton.ButtonLabel; }
			set { _currentValueButton.ButtonLabel = value; }
		}

		protected virtual void Awake()
		{
			// The template stays inactive so it never shows as a choice. Each clone is switched
			// back on in AddValue.
			_buttonPrefab.gameObject.SetActive(false);
			_valueGrid = WeakAddComponent<UIGrid>(_valuePanel);
			_showValues = false;
			ShowValues(_showValues);
			_currentValueButton.ButtonLabel = string.Empty;
			// Passes the button's own label, so clicking it only toggles the panel open or shut
			// and leaves the value unchanged.
			_currentValueButton.onClick = () =>
			                              	{
			                              		_OnSelected(_currentValueButton.ButtonLabel);
			                              	};
		}

		protected virtual void OnDestroy()
		{
			Clear();
			_buttonPrefab = null;
			_draggingArea = null;
			_valuePanel = null;
			_currentValueButton = null;
		}

		protected void ShowValues(bool show)
		{
			_draggingArea.gameObject.SetActive(show);
			_valuePanel.gameObject.SetActive(show);
		}

		public void Clear()
		{
			// Callbacks are cleared first because Destroy only takes effect at the end of the
			// frame, and the buttons still exist until then.
			_valueButtonList.ForEach((button) => { button.onClick = null; });
			_valueButtonList.ForEach((button) => { Destroy(button.gameObject); });
			_valueButtonList.Clear();
		}

		/// <summary>
		/// Appends to any values already present, so call Clear first to replace the list.
		/// </summary>
		public void SetValues(string[] valueTexts)
		{
			foreach (var s in valueTexts) {
				AddValue(s);
			}
		}

		public void AddValue(string valueText)
		{
			ScrollablePopupButton button = Instantiate(_buttonPrefab);
			button.gameObject.SetActive(true);
			button.transform.SetParent(_valueGrid.transform);
			// SetParent keeps the world scale by default, so the local scale is reset to match the
			// grid's space.
			button.transform.localScale = Vector3.one;
			button.ButtonLabel = valueText;
			button.onClick = () =>
			                 	{
			                 		_OnSelected(button.ButtonLabel);
			                 	};
			_valueButtonList.Add(button);
			// Asks the grid to lay its children out again, so the new button takes its slot.
			_valueGrid.repositionNow = true;
		}

		/// <summary>
		/// Starting shut, a click on the current button opens the panel and hides that button. A
		/// click on a value then shuts the panel, sets the label and shows the current button
		/// again.
		/// </summary>
		protected void _OnSelected(string value)
		{
			_showValues = !_showValues;
			ShowValues(_showValues);
			_currentValueButton.ButtonLabel = value;
			_currentValueButton.gameObject.SetActive(!_showValues);
		}
	}
}
