/*
 * Popup for the selected end content character. Setup fills name, team emblem and picture, then
 * shows the unlock-cost panel for locked content or the stage progress panel for unlocked content.
 * Enable and Disable animate the shared container and kill any stored sequence first, so a new
 * slide does not overlap the previous one. The unlock button forwards to the owning display.
 */
using UnityEngine;
using TalsaRa;
using Network;
using DG.Tweening;
using Dalnomex;

namespace Home.EndContent
{
	public class EndContentCharacterPopup : MonoBehaviour
	{
		[SerializeField]
		private EndContentTopDisplay display;

		[SerializeField]
		private UIWidget container;

		[SerializeField]
		private EndContentCharacterOpenPopup openContainer;

		[SerializeField]
		private EndContentCharacterProgressPopup progressContainer;

		[SerializeField]
		private UISprite teamEmblem;

		[SerializeField]
		private UILabel characterName;

		[SerializeField]
		private DalnomexButtonBase unlockButton;

		[SerializeField]
		private TextureAssetLoader characterThumb;

		private float popupTopPosition;
		private float popupBottomPosition;

		private DG.Tweening.Sequence seq;

		private MODE mode;

		void Awake()
		{
			// The popup slides between a top point 326 units below the screen's upper edge and a
			// point 20 units lower.
			popupTopPosition = ScreenManager.ScreenHalfSize.y - 326;
			popupBottomPosition = popupTopPosition - 20;
			unlockButton.onClick = Unlock;
		}

		public void Setup(EndContentTopDetailInfo ecDetail)
		{
			var character = DalnomexDataManager.GetMaster().GetCharacterInfo(ecDetail.ec.characterId);

			// Picture priority: a card from EndContentHelper, else a non-empty ecCardId, else the
			// character face.
			var path = DalnomexResourceDefine.Image.GetCharacterFace(character.characterSetId);
			var card = EndContentHelper.GetEndContentCard(ecDetail.ec);
			if (card != null)
			{
				path = DalnomexResourceDefine.Image.GetCardFace(card.cardId);
			}
			else if (!string.IsNullOrEmpty(ecDetail.ec.ecCardId))
			{
				path = DalnomexResourceDefine.Image.GetCardFace(ecDetail.ec.ecCardId);
			}

			teamEmblem.spriteName = character.team.GetIconName();
			characterName.text = character.name.ja;
			characterThumb.LoadAsset(path);
			mode = ecDetail.unlock ? MODE.PROGRESS : MODE.OPEN;
			if (mode == MODE.OPEN)
			{
				openContainer.Enable(ecDetail);
				progressContainer.Disable();
				// Locked content shows a darkened thumbnail; the PROGRESS branch restores white,
				// so a reused popup does not stay dark.
				characterThumb.texture.color = new Color32(100, 100, 100, 255);
			}
			else if (mode == MODE.PROGRESS)
			{
				progressContainer.Enable(ecDetail);
				openContainer.Disable();
				characterThumb.texture.color = Color.white;
			}
		}

		private void Unlock()
		{
			display.Unlock();
		}

		public void Disable(bool fadeOnly = false)
		{
			if(seq != null)
			{
				seq.Kill();
			}
			if(fadeOnly)
			{
				// The fade-only path leaves the position as it is and does not store its tween in
				// seq.
				DalnomexCommonAnimation.CommonTransition.FadeOut(container).Play();    
			}
			else
			{
				container.transform.localPosition = new Vector3(0,popupTopPosition);
				seq = DalnomexCommonAnimation.CommonTransition.SpecifiedFadeSlideOut(container,new Vector3(0,popupBottomPosition));
				seq.Play();
			}
		}

		public void Enable()
		{
			if(seq != null)
			{
				seq.Kill();
			}
			container.transform.localPosition = new Vector3(0,popupTopPosition);
			seq = DalnomexCommonAnimation.CommonTransition.SpecifiedFadeSlideIn(container,new Vector3(0,popupBottomPosition));
			seq.Play();
		}

		public enum MODE
		{
			OPEN,
			PROGRESS
		}
	}
}
