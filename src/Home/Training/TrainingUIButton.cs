/*
 * Wraps a clickable sprite button: it sets the click handler and localized title, toggles the
 * click collider, and exposes its sprite as the widget that views fade and measure.
 */
using System;
using UnityEngine;
namespace Home.Training
{
	/// <summary>
	/// トレーニングのUI操作ボタン
	/// コライダーがセットされるように　RequireComponent　を追加
	/// </summary>
	[RequireComponent(typeof(DalnomexButtonBase))]
	[RequireComponent(typeof(UISprite))]
	public class TrainingUIButton : MonoBehaviour
	{
		private UISprite _sprite {
			get;
			set;
		}

		[SerializeField]
		private UILabel 	_title;
		[SerializeField]
		private DalnomexButtonBase _button;

		void Awake()
		{
			// RequireComponent guarantees a UISprite, so GetWidget returns this cached sprite
			// after Awake.
			this._sprite = GetComponent<UISprite>();
		}
        /// <summary>
        /// ボタンの情報を入力
        /// </summary>
		public void Initialize(System.Action action, string localKey, params object[] parameters )
		{
			// The title is cleared first, so a null or empty key leaves it blank.
			_title.text = string.Empty;
			_button.onClick = action ;
			if (string.IsNullOrEmpty(localKey) == false) {
				// A lone null argument arrives as a null array and takes the plain lookup without
				// format parameters.
				if (parameters == null) {
					_title.text = Localize.Get(localKey);
					return;
				}
				_title.text = Localize.Get(localKey, parameters);
			}
		}

        /// <summary>
        /// 動くアニメーションの時はタップ決定をしない
        /// </summary>
		public void SetEnableClick( bool enable )
		{
			_button.enabledCollider = enable;
		}

		public UIWidget GetWidget()		{			return this._sprite;		}
	}
}
