/*
 * Backs a 0-to-1 option with a slider. Each user move goes to the change callback and to
 * CallChange, and the end of a drag goes to the drag callback. Values set from code go through the
 * value property, which mutes those callbacks. changed compares the slider with a baseline taken
 * in Initialize or UpdateInitValue.
 */
using UnityEngine;
using System;

namespace Home.Option
{
	/// <summary>
	/// 0～1の値をスライダーで設定するオプション項目.
	/// </summary>
	public class OptionContentSlider : OptionContentBase
	{
		[SerializeField]
		private UISlider _slider;

		private Action<float> _onChangeValue;

		private Action _onDragFinished;

		private float _initValue;

		// スライダーを動かしている最中にコールバックを抑止する
		private bool _updating;

		public float value
		{
			get { return _slider.value; }
			set
			{
				// If writing the slider raises its onChange, OnSliderChange sees this flag and
				// returns, so values set from code never reach the callbacks.
				_updating = true;
				_slider.value = value;
				_updating = false;
			}
		}

		public override bool changed
		{
			get { return !Mathf.Approximately(_slider.value, _initValue); }
		}

		public void Initialize(string title, float value, Action<float> onChange, Action onDragFinished)
		{
			SetTitle(title);
			_onChangeValue = onChange;
			_onDragFinished = onDragFinished;

			this.value = value;
			_initValue = value;

			EventDelegate.Add(_slider.onChange, OnSliderChange);
			_slider.onDragFinished = OnDragFinished;
		}

		/// <summary>
		/// 現在の値を初期値にする(変更なしの状態になる)
		/// </summary>
		public void UpdateInitValue()
		{
			_initValue = _slider.value;
		}

		private void OnSliderChange()
		{
			if (_updating)
			{
				return;
			}

			if (_onChangeValue != null)
			{
				_onChangeValue(_slider.value);
			}

			CallChange();
		}

		private void OnDragFinished()
		{
			if (_onDragFinished != null)
			{
				_onDragFinished();
			}
		}
	}
}
