/*
 * Shared base for the character top screen's sliding views. It exposes inspector-set shown and
 * hidden X positions, and reads and writes Alpha on the root widget.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Character
{
	/// <summary>
	/// キャラクタートップ画面で左右にスライドして出し入れするビューの共通部分.
	/// 表示位置・非表示位置と透明度を持つ.
	/// </summary>
	public class CharacterViewBase : MonoBehaviourExtend
	{
		[SerializeField]
		private float _showPositionX;

		[SerializeField]
		private float _hidePositionX;

		[SerializeField]
		private UIWidget _rootWidget;

		public float ShowPositionX
		{
			get { return _showPositionX; }
		}

		public float HidePositionX
		{
			get { return _hidePositionX; }
		}

		public float Alpha
		{
			get { return _rootWidget.alpha; }
			set { _rootWidget.alpha = value; }
		}
	}
}
