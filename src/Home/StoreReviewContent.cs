/*
 * Review banner with a contact button. Awake loads the banner image and binds the button to the
 * mailer.
 */
using TalsaRa;
using UnityEngine;

namespace Home
{
	public class StoreReviewContent : MonoBehaviour
	{
		private static readonly string REVIEW_IMAGE_PATH = "img_ui_banner_review";

		[SerializeField]
		private DalnomexButtonBase contactButton;

		[SerializeField]
		private TextureAssetLoader imgLoader;

		//===============================================================
		// MonoBehaviour methods.
		//===============================================================
		private void Awake()
		{
			imgLoader.LoadAsset(REVIEW_IMAGE_PATH);
			contactButton.onClick = OnClickContract;
		}

		/// <summary>
		/// Opens the contact mailer.
		/// </summary>
		private void OnClickContract()
		{
			// お問い合わせ
			DalnomexMailHelper.ShowContractMailer();
		}
	}
}
