namespace Home
{
	using UnityEngine;
	using TalsaRa;

	/// <summary>
	/// アリーナ初回クリアボーナスポップアップ
	/// </summary>
	public class ArenaSubConditionPopup : MonoBehaviourExtend
	{
		/// <summary>
		/// タイトルのラベル
		/// </summary>
		[SerializeField]
		private UILabel _titleLabal;

		/// <summary>
		/// 内容のラベル
		/// </summary>
		[SerializeField]
		private UILabel _descLabal;

		#region Public Methods

		/// <summary>
		/// 初期化する
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="desc">説明</param>
		public void Setup(string title, string desc)
		{
			_titleLabal.text = title;

			_descLabal.text = desc;
		}

		/// <summary>
		/// ポップアップを開く
		/// </summary>
		public void Open()
		{
			// Open and Close only toggle the object; call Setup first to fill in the text.
			gameObject.SetActive(true);
		}

		/// <summary>
		/// ポップアップを閉じる
		/// </summary>
		public void Close()
		{
			gameObject.SetActive(false);
		}

		#endregion
	}
}
