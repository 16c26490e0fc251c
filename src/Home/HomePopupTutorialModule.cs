/*
 * One tutorial page. Setup sets the labels, hides the subtitle when it is null or empty, and
 * starts the image load, whose callback sets isDone whether or not the load succeeded.
 */
using UnityEngine;
using TalsaRa;

namespace Home
{
	/// <summary>
	/// ポップアップチュートリアルの1ページ. タイトル・サブタイトルと説明画像を表示する.
	/// </summary>
	public class HomePopupTutorialModule : MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel titleLabel;

		[SerializeField]
		private UILabel subTitleLabel;

		[SerializeField]
		private TextureAssetLoader imageLoader;

		/// <summary>
		/// 説明画像の読み込みが終わったか(失敗も含む)
		/// </summary>
		public bool isDone { get; private set; }

		/// <summary>
		/// detailは説明画像のリソースID
		/// </summary>
		public void Setup(string title, string subTitle, string detail)
		{
			// Reset first, so a reused page reports not done until its new image finishes.
			isDone = false;

			titleLabel.text = title;

			subTitleLabel.text = subTitle;
			subTitleLabel.gameObject.SetActive(!string.IsNullOrEmpty(subTitle));

			imageLoader.LoadAsset(detail, success => isDone = true);
		}
	}
}
