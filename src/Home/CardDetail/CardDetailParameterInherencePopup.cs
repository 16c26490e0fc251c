/*
 * Shows a tooltip near a long-pressed inherence button, giving the inherence name and its unlock
 * phase. It hides itself on the first frame that no press is held.
 */
using TalsaRa;
using UnityEngine;

namespace Home.CardDetail
{
	public class CardDetailParameterInherencePopup : MonoBehaviour
	{
		[SerializeField]
		private UISprite baseSprite;
		[SerializeField]
		private UILabel label;

		private static string LOCALIZE_BASE = "home.card_detail.inherece.popup";

		private void Update()
		{
			if (!InputManager.isDown)
			{
				Hide();
			}
		}

		public void Show(Network.CardInherenceInfo inherence, Transform buttonTransform)
		{
			label.text = Localize.Get(LOCALIZE_BASE, inherence.phase,
				DalnomexDataManager.GetMaster().GetInherence(inherence.id).name);
			var pos = new Vector2(ScreenManager.ScreenHalfSize.x - baseSprite.width / 2, 0);
			// x sits 80 right of the button, clamped so the sprite stays within the screen's half
			// width.
			baseSprite.transform.localPosition = new Vector3(
				Mathf.Clamp(buttonTransform.localPosition.x + 80, -pos.x, pos.x),
				buttonTransform.localPosition.y + 60, 0);
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
