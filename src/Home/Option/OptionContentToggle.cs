/*
 * Instantiates one button per choice from a prefab, lays them out in a row, marks the chosen one
 * by alpha and reports user picks through the change callback and CallChange. The index property
 * is the only place that redraws. changed compares index with a baseline set in Initialize or
 * UpdateInitIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Home.Option
{
	/// <summary>
	/// 複数の選択肢から1つを選ぶオプション項目. indexが選択中の選択肢.
	/// </summary>
	public class OptionContentToggle : OptionContentBase
	{
		private const float SELECT_ALPHA = 1.0f;
		private const float UNSELECT_ALPHA = 0.4f;

		//選択肢ボタンのプレハブ
		[SerializeField]
		private OptionContentToggleButton _buttonPrefab;

		//選択肢ボタンを並べる親
		[SerializeField]
		private GameObject _buttonRoot;

		//選択肢ボタンの間隔
		[SerializeField]
		private float _buttonInterval = 110f;

		//数字用フォント
		[SerializeField]
		private UIFont _numFont;

		private List<DalnomexButtonBase> _buttons = new List<DalnomexButtonBase>();

		private Action<int> _onChangeIndex;

		private int _index;

		private int _initIndex;

		public int index
		{
			get { return _index; }
			set
			{
				_index = value;
				UpdateView();
			}
		}

		public override bool changed
		{
			get { return _index != _initIndex; }
		}

		public void Initialize(string title, IList<string> toggles, bool isNumFont, int defaultIndex, Action<int> onChange)
		{
			SetTitle(title);
			_onChangeIndex = onChange;

			for (int i = 0; i < toggles.Count; ++i)
			{
				var button = Instantiate(_buttonPrefab);
				button.MoveParentWithLocalTransform(_buttonRoot);
				// Buttons run left to right from the root; with the default spacing of 110, three
				// choices land at x 0, 110 and 220.
				button.transform.localPosition = new Vector3(_buttonInterval * i, 0f, 0f);

				var label = button.GetComponentInChildren<UILabel>();
				if (label != null)
				{
					if (isNumFont && _numFont != null)
					{
						label.bitmapFont = _numFont;
					}
					label.text = Localize.Get(toggles[i]);
				}

				// Copies i so each click lambda keeps its own number; all closures share the
				// for-loop variable and would read toggles.Count once the loop ends.
				int buttonIndex = i;
				button.onClick = () => OnSelect(buttonIndex);
				_buttons.Add(button);
			}

			_initIndex = defaultIndex;
			index = defaultIndex;
		}

		/// <summary>
		/// 現在の選択を初期値にする(変更なしの状態になる)
		/// </summary>
		public void UpdateInitIndex()
		{
			_initIndex = _index;
		}

		public void SetToggleActiveCollider(bool active)
		{
			foreach (var button in _buttons)
			{
				button.enabledCollider = active;
			}
		}

		private void OnSelect(int selected)
		{
			// Picking the current choice does nothing, so the callback fires only on a real
			// change.
			if (selected == _index)
			{
				return;
			}

			index = selected;

			if (_onChangeIndex != null)
			{
				_onChangeIndex(selected);
			}

			CallChange();
		}

		private void UpdateView()
		{
			for (int i = 0; i < _buttons.Count; ++i)
			{
				_buttons[i].widget.alpha = (i == _index) ? SELECT_ALPHA : UNSELECT_ALPHA;
			}
		}
	}
}
