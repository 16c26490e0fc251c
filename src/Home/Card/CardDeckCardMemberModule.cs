/*
 * Controls one sub-card slot under a CardDeckDisplay. The slot shows either a placeholder frame,
 * optionally locked, or a thumbnail of the assigned sub card. The thumbnail and the parent display
 * are created or found on first access. When locked, the slot works out the intimacy level that
 * opens it by walking the main card's intimacy rewards. Clicks and long presses are forwarded to
 * callbacks, and a long press on the lock icon shows a popup with that level.
 */
namespace Home.Card
{
	using UnityEngine;
	using TalsaRa;
	using DG.Tweening;
	using GameEnum;
	using Dalnomex;
	using Network;

	public class CardDeckCardMemberModule : MonoBehaviourExtend
	{
		[SerializeField]
		UISprite cardParent;

		[SerializeField]
		UISprite cardParentIcon;

		[SerializeField]
		GameObject lockIcon;

		[SerializeField]
		DalnomexButtonBase lockIconThumb;

		[SerializeField]
		UIWidget selectFrame;

		[SerializeField]
		UILabel lockLevel;

		[SerializeField]
		SubCardNum subCardNum;

		public System.Action callback;

		public System.Action<Network.UserCardInfo> longPressCallback;

		private Network.UserCardInfo subCard = null;

		int subReleaseLevel = -1;

		public enum SubCardNum
		{
			FIRST = 0,
			SECOND = 1,
			THIRD = 2,
		}

		private DalnomexThumbnailController _cardThumb;
		public DalnomexThumbnailController cardThumb
		{
			get
			{
				if(_cardThumb == null)
				{
					// Created on first access, placed at cardParent's position and width, with
					// click and long-press handlers attached. Because Setup touches cardThumb, it
					// always exists after Setup.
					_cardThumb = DalnomexThumbnailController.Create(gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
					_cardThumb.localPosition = cardParent.transform.localPosition;
					_cardThumb.SetSize(cardParent.width);
					_cardThumb.button.onClick = OnButtonClick;
					_cardThumb.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
					_cardThumb.button.onLongPress = OnButtonLongPress;
				}
				return _cardThumb;
			}
		}

		private CardDeckDisplay _deckDisplay;
		public CardDeckDisplay deckDisplay
		{
			get
			{
				if(_deckDisplay == null)
				{
					_deckDisplay = GetComponentInParent<CardDeckDisplay>();
				}
				return _deckDisplay;
			}
		}

		void Start()
		{
			lockIconThumb.onLongPress = OnLongPressLockIcon;
		}

		public void SetFrameActive(bool active)
		{
			selectFrame.gameObject.SetActive(active);
		}

		public void SetLockActive(bool active, Network.UserCardInfo mainCard)
		{
			this.lockIcon.SetActive(active);
			// The thumbnail's collider is turned off while the slot is locked, so only the lock
			// icon reacts.
			this.cardThumb.button.enabledCollider = !active;

			if(active)
			{
				// index counts SUBCARD rewards in list order across all intimacy levels, and this
				// slot takes the one whose position equals its enum value. Worked example: for
				// SECOND, with SUBCARD rewards at levels 5 and 10, the first raises index to 1 and
				// the second matches, so the level is 10.
				int index = 0;
				if (mainCard != null)
				{
					var intimacyRewardList = DalnomexDataManager.GetMaster().GetIntimacyRewardList(mainCard.masterCard.characterId);
					foreach (var one in intimacyRewardList) {
						if (one == null || one.rewards == null || one.rewards == null) {
							continue;
						}
						bool isExit = false;
						foreach (var rewardOne in one.rewards) {
							if (rewardOne.type != RewardType.SUBCARD) {
								continue;
							}
							if (subCardNum == (SubCardNum)index) {
								subReleaseLevel = one.intimacyLevel;
								isExit = true;
								break;
							}
							index++;
						}
						if (isExit) {
							break;
						}
					}
				}
				// With no main card or no matching reward, subReleaseLevel stays at -1 (reset by
				// Setup) and the label shows "Lv.??".
				lockLevel.text = string.Format("Lv.{0}", subReleaseLevel > 0 ? subReleaseLevel.ToString() : "??");
			}
		}

		public void Setup(bool isOpen, Network.UserCardInfo mainCard)
		{
			// Clears the stored sub card, hides the thumbnail and shows the placeholder frame. The
			// slot is locked when it is not open.
			this.subCard = null;
			subReleaseLevel = -1;
			this.cardThumb.gameObject.SetActive(false);
			this.cardParent.enabled = this.cardParentIcon.enabled = true;
			SetLockActive(!isOpen, mainCard);
		}

		public void Setup(bool isOpen, Network.UserCardInfo card, Network.UserCardInfo mainCard, bool isTapList)
		{
			subReleaseLevel = -1;
			if(! isOpen
			  || card == null)
			{
				// A closed slot or a missing card goes to the placeholder path instead.
				Setup(isOpen, mainCard);
				return;
			}
			
			// 子カードがすでにセットされている状態でレベルか覚醒値が変わっている場合は
			// Lv.1に戻るアニメーションを挟まない
			if(this.subCard != null
			   && this.subCard.id == card.id)
			{
				if(this.subCard.level != card.level
				   || this.subCard.phase != card.phase)
				{
					isTapList = false;
				}
			}
			
			this.subCard = card;
			this.cardThumb.gameObject.SetActive(true);
			this.cardThumb.UpdateCard(card);
			if(isTapList)
			{
				// Scale is reset to 1 and tweened down to 0.73, so the animation runs only for
				// isTapList.
				this.cardThumb.transform.localScale = Vector3.one;
				this.cardThumb.transform.DOScale(0.73f, DalnomexCommonAnimation.SHORT_DURATION)
					.SetEase(Ease.InQuad);
			}
			// The placeholder frame is hidden while a thumbnail is shown, and the slot is
			// unlocked.
			this.cardParent.enabled = this.cardParentIcon.enabled = false;
			SetLockActive(false, mainCard);
		}

		void OnButtonClick()
		{
			if(this.callback != null)
			{
				this.callback();
			}
		}

		void OnButtonLongPress()
		{
			if(longPressCallback != null)
			{
				longPressCallback(subCard);
			}
		}

		void OnLongPressLockIcon()
		{
			// The popup appears only when a release level was found, which means the value is
			// above 0.
			if (subReleaseLevel <= 0) {
				return;
			}
			deckDisplay.subReleasePopup.Show(subReleaseLevel, lockIconThumb.widget);
		}

	}
}
