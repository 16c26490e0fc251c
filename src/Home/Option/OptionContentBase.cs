/*
 * Base for option items. Subclasses report whether they changed and call CallChange when the user
 * edits a value; the base also shares title, width and alpha setters for the root widget.
 */
using UnityEngine;
using System;
using TalsaRa;

namespace Home.Option
{
	/// <summary>
	/// オプション項目(トグル・スライダー)の共通部分. タイトルと変更通知を持つ.
	/// </summary>
	public abstract class OptionContentBase : MonoBehaviourExtend
	{
		//項目のタイトル
		[SerializeField]
		protected UILabel titleLabel;

		//項目のルートウィジェット
		[SerializeField]
		protected UIWidget rootWidget;

		// ユーザーが値を変えた時に呼ばれる
		public Action onChange { get; set; }

		// 初期値から変更があるか
		public abstract bool changed { get; }

		protected void SetTitle(string title)
		{
			// The argument is a localisation key, not display text.
			titleLabel.text = Localize.Get(title);
		}

		protected void CallChange()
		{
			if (onChange != null)
			{
				onChange();
			}
		}

		public void SetUIWidgetWidth(int width)
		{
			rootWidget.width = width;
		}

		public void SetUIWidgetAlpha(float alpha)
		{
			rootWidget.alpha = alpha;
		}
	}
}
