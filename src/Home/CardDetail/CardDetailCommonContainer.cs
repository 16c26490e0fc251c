/*
 * Fills the card detail header (rarity stars, name, attribute icon, lock button) from a
 * CardDetailModuleParameter and passes lock taps on to tapLockCallback. After the lock state
 * changes, the owner calls ChangeLockStatus, which swaps the icon and shows a timed balloon, but
 * only when locking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Network;

namespace Home.CardDetail
{
	public class CardDetailCommonContainer : MonoBehaviourExtend
	{
		[SerializeField]
		private UIWidget uiBase;
		[SerializeField]
		private List<UIWidget> rarityStars;
		[SerializeField]
		private UILabel cardNameLabel;
		[SerializeField]
		private UISprite attributeIcon;
		[SerializeField]
		private DalnomexButtonBase lockIconButton;
		[SerializeField]
		private UISprite lockIconSprite;
		[SerializeField]
		private UIWidget lockBalloon;
		[SerializeField]
		private UIWidget lockBalloonText;

		public System.Action tapLockCallback;

		private readonly string LOCK_ACTIVE = "btn_lock_active";
		private readonly string LOCK_INACTIVE = "btn_lock_inactive";

		private void Start()
		{
			lockIconButton.onClick = OnTapLock;
			// The balloon stays hidden until ChangeLockStatus(true) enables it.
			lockBalloonText.enabled = lockBalloon.enabled = false;
		}

		public void Setup(CardDetailModuleParameter param)
		{
			for (int i = 0; i < rarityStars.Count; i++)
			{
				// Star i shows when rarity exceeds i, so rarity 3 shows stars 0 to 2.
				rarityStars[i].enabled = (param.card.rarity > i);
			}
			cardNameLabel.text = param.card.name;
			attributeIcon.spriteName = param.card.attribute.GetSmallIconName();
			if (param.type == CardDetailModuleType.USER) lockIconSprite.spriteName = GetLockIconName(param.locked);

			lockIconButton.gameObject.SetActive(param.type == CardDetailModuleType.USER);
			// Cards flagged isEndContentCard keep a visible lock button with its collider off, so
			// it cannot be tapped.
			lockIconButton.enabledCollider = !param.card.isEndContentCard;
		}

		public void ChangeLockStatus(bool locked)
		{
			lockIconSprite.spriteName = GetLockIconName(locked);
			if (locked)
			{
				// Alphas are zeroed before enabling so the balloon fades in from invisible. It
				// then holds 3 s, fades out and is disabled, about 3.6 s in all.
				lockBalloon.alpha = lockBalloonText.alpha = 0;
				lockBalloonText.enabled = lockBalloon.enabled = true;
				DOTween.Sequence()
					.Append(DOTween.To(() => lockBalloon.alpha, (a) => lockBalloon.alpha = a, 1f, 0.3f))
							.Join(DOTween.To(() => lockBalloonText.alpha, (a) => lockBalloonText.alpha = a, 1f, 0.3f))
					.AppendInterval(3f)
					.Append(DOTween.To(() => lockBalloon.alpha, (a) => lockBalloon.alpha = a, 0f, 0.3f))
							.Join(DOTween.To(() => lockBalloonText.alpha, (a) => lockBalloonText.alpha = a, 0f, 0.3f))
					.AppendCallback(() => lockBalloonText.enabled = lockBalloon.enabled = false)
					.Play();
			}
		}

		private string GetLockIconName(bool locked)
		{
			if (locked)
			{
				return LOCK_ACTIVE;
			}
			else
			{
				return LOCK_INACTIVE;
			}
		}

		private void OnTapLock()
		{
			if (tapLockCallback != null)
			{
				tapLockCallback();
			}
		}

		public void SetBottomMargin(int bottomMargin)
		{
			uiBase.bottomAnchor.absolute = bottomMargin;
			// The height stays fixed at 414: a margin of 20 gives bottom 20 and top 434.
			uiBase.topAnchor.absolute = bottomMargin + 414;
		}
	}
}
