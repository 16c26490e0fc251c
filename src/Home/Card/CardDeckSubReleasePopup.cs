/*
 * Shows a tooltip for a sub member over its thumbnail with the intimacy level text, and hides it
 * when the screen catcher is tapped. The mask icon copies the thumbnail's position and scale, and
 * the info box sits above it, clamped horizontally to stay on screen.
 */
using UnityEngine;

namespace Home.Card
{
	public class CardDeckSubReleasePopup : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private UIEventListener screen;

		[SerializeField]
		private UITexture maskIcon;

		[SerializeField]
		private UIWidget skillInfoBox;

		[SerializeField]
		private UILabel descriptionLabel;

		[SerializeField]
		private UISprite baseSprite;

		void Start()
		{
			screen.onClick += delegate(GameObject obj) {
				Hide();
			};
		}

		public void Show(int level, UIWidget thumb)
		{
			maskIcon.transform.position = new Vector3(thumb.transform.position.x, thumb.transform.position.y, -1);
			maskIcon.transform.localScale = thumb.transform.localScale;

			descriptionLabel.text = Localize.Get("home.card_deck.sub_member_intimacy", level);

			// Furthest the box centre may move from screen centre; for example a half width of 640
			// and a sprite 300 wide clamp x to ±490.
			var centerX = TalsaRa.ScreenManager.ScreenHalfSize.x - baseSprite.width / 2;
			var localPosition = new Vector3(Mathf.Clamp(maskIcon.transform.localPosition.x, -centerX, centerX),
				maskIcon.transform.localPosition.y + 70, 0);
			skillInfoBox.transform.localPosition = localPosition;

			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
