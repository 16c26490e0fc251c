using UnityEngine;
using System;

namespace Home.Mypage
{
	/// <summary>
	/// マイページのふりかえり選択ウィンドウWidgetコンポーネント
	/// </summary>
	public class MypageChoiceStoryContent : TalsaRa.MonoBehaviourExtend
	{
		/// <summary>
		/// 階層へ飛ぶボタン
		/// </summary>
		[SerializeField]
		private DalnomexButtonBase infoBtn;

		/// <summary>
		/// 説明文Label
		/// </summary>
		[SerializeField]
		private UILabel contentLabel;

		/// <summary>
		/// インフォボタンタップ時のイベントハンドラ
		/// </summary>
		public Action OnClickInfoBtn = null;

		/// <summary>
		/// インスタンスを生成する
		/// </summary>
		/// <param name="parent">親</param>
		/// <param name="description">説明文</param>
		/// <returns>The create.</returns>
		public static MypageChoiceStoryContent Create(GameObject parent, string description)
		{
			// The prefab is loaded from Resources on every call. The copy is placed under parent
			// with its local transform kept and takes the parent's layer.
			MypageChoiceStoryContent prefab = Instantiate(Resources.Load<MypageChoiceStoryContent>(
				"Prefabs/Window/Mypage/ChoiceStoryContent"));
			prefab.MoveParentWithLocalTransform(parent);
			prefab.SetLayer(parent.layer);

			prefab._SetDescription(description);
			return prefab;
		}

		/// <summary>
		/// 説明文を表示する
		/// </summary>
		/// <param name="description">Description.</param>
		private void _SetDescription(string description)
		{
			contentLabel.text = description;
		}


		void Start()
		{
			// The button is wired in Start, so a tap before the first frame does nothing.
			// OnClickInfoBtn can be set any time after Create; while it is null, taps are ignored.
			infoBtn.onClick = this._OnClickFloorBtn;
		}

		/// <summary>
		/// 階層へ飛ぶボタンをタップした時のイベント
		/// </summary>
		private void _OnClickFloorBtn()
		{
			if (OnClickInfoBtn != null)
			{
				OnClickInfoBtn();
			}
		}

	}
}
