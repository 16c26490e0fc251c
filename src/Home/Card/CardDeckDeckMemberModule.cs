/*
 * Shows one sub-card slot under a main card: either the sub card's thumbnail, or an empty frame
 * with a lock icon when the slot is closed. When the slot is locked, SetLockActive finds the
 * intimacy level that releases it. It scans the main card character's intimacy reward list and
 * counts SUBCARD rewards in order until the count equals subCardNum. A long press on the lock then
 * opens the parent display's release popup with that level. The card thumbnail and the parent
 * display are both fetched lazily on first use.
 */
using UnityEngine;

namespace Home.Card
{
	public class CardDeckDeckMemberModule : MonoBehaviour
	{
		/// <summary>
		/// The value is this slot's zero-based position among the character's SUBCARD rewards.
		/// </summary>
		public enum SubCardNum
		{
			FIRST = 0,
			SECOND = 1,
			THIRD = 2,
		}

		[SerializeField]
		private UISprite cardParent = null;

		[SerializeField]
		private UISprite cardParentIcon = null;

		[SerializeField]
		private GameObject lockIcon = null;

		[SerializeField]
		private DalnomexButtonBase lockIconThumb = null;

		[SerializeField]
		private UILabel lockLevel = null;

		[SerializeField]
		private SubCardNum subCardNum;

		private CardDeckDisplay _deckDisplay;

		/// <summary>
		/// Searched with GetComponentInParent on first access and cached; if none is found, the
		/// field stays null and the search runs again on the next access.
		/// </summary>
		public CardDeckDisplay deckDisplay
		{
			get
			{
				if (this._deckDisplay == null)
				{
					this._deckDisplay = this.GetComponentInParent<CardDeckDisplay>();
				}
				return this._deckDisplay;
			}
		}

		private DalnomexThumbnailController _cardThumb;

		/// <summary>
		/// Created on this game object at size L, then resized to the frame width and set to depth
		/// 3.
		/// </summary>
		public DalnomexThumbnailController cardThumb
		{
			get
			{
				if (this._cardThumb == null)
				{
					this._cardThumb = DalnomexThumbnailController.Create(this.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
					this._cardThumb.SetSize(this.cardParent.width);
					this._cardThumb.SetDepthWithRoot(3);
				}
				return this._cardThumb;
			}
		}

		/// <summary>
		/// -1 means the release level is unknown; both Setup overloads reset it, and SetLockActive
		/// fills it in.
		/// </summary>
		private int subReleaseLevel = -1;

		private void Start()
		{
			lockIconThumb.onLongPress = OnLongPressLockIcon;
		}

		public void SetLockActive(bool active, Network.UserCardInfo mainCard)
		{
			// The lock and the card thumbnail get opposite collider states, so only one of them
			// receives input. Reading cardThumb here creates the thumbnail if it does not exist
			// yet.
			this.lockIcon.SetActive(active);
			this.lockIconThumb.enabledCollider = active;
			this.cardThumb.button.enabledCollider = !active;

			if (active)
			{
				// cnt counts SUBCARD rewards across entries in list order. Example: for SECOND
				// (1), a first SUBCARD reward at level 10 moves cnt to 1, and the next one at
				// level 20 matches, so the level is 20.
				int cnt = 0;
				if (mainCard != null)
				{
					var irList = DalnomexDataManager.GetMaster().GetIntimacyRewardList(mainCard.masterCard.characterId);
					foreach (var ir in irList)
					{
						if (ir == null || ir.rewards == null || ir.rewards == null)
						{
							continue;
						}
						bool found = false;
						foreach (var reward in ir.rewards)
						{
							if (reward.type != GameEnum.RewardType.SUBCARD)
							{
								continue;
							}
							if ((int)this.subCardNum == cnt)
							{
								subReleaseLevel = ir.intimacyLevel;
								found = true;
								break;
							}
							cnt++;
						}
						if (found)
						{
							break;
						}
					}
				}

				// Only a positive level is shown; a level that was not found, or a null main card,
				// shows "??".
				this.lockLevel.text = string.Format("Lv.{0}", subReleaseLevel > 0 ? subReleaseLevel.ToString() : "??");
			}
		}

		public void Setup(bool isOpen, Network.UserCardInfo mainCard, bool isUserCard = true)
		{
			// Hides the card thumbnail, shows the empty frame and icon, and locks the slot when it
			// is not open; for other users' decks the icon is hidden.
			subReleaseLevel = -1;
			cardThumb.gameObject.SetActive(false);
			this.cardParentIcon.enabled = this.cardParent.enabled = true;
			this.SetLockActive(!isOpen, mainCard);
			if (!isUserCard)
			{
				this.cardParentIcon.enabled = false;
			}
		}

		public void Setup(bool isOpen, Network.UserCardInfo card, Network.UserCardInfo mainCard, bool isUserCard = true)
		{
			subReleaseLevel = -1;
			// A closed slot, or an open slot with no card, falls back to the empty-slot overload.
			if (!isOpen || card == null)
			{
				this.Setup(isOpen, mainCard, isUserCard);
				return;
			}

			cardThumb.gameObject.SetActive(true);
			cardThumb.UpdateCard(card);
			if (this.deckDisplay != null)
			{
				cardThumb.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
				// Assignment replaces any earlier handler, so the long press always reports the
				// card from the latest setup.
				cardThumb.button.onLongPress = () =>
				{
					deckDisplay.LongPressCard(card);
				};
			}

			this.cardParentIcon.enabled = this.cardParent.enabled = false;
			this.SetLockActive(false, mainCard);
		}

		private void OnLongPressLockIcon()
		{
			// No popup is shown while the release level is unknown.
			if (subReleaseLevel <= 0)
			{
				return;
			}
			deckDisplay.subReleasePopup.Show(subReleaseLevel, lockIconThumb.widget);
		}
	}
}
