/*
 * Carries the enhance screen's target card id, enhance mode and selected materials, plus return
 * navigation data. The main constructor copies item selections only in ITEM mode and card ids only
 * in other modes.
 */
using TalsaRa;
using Network;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Card
{
	public class CardEnhanceParameter : CardBaseParameter 
	{
		public string id { get; private set; }
		public CardEnhanceDisplay.EnhanceType enhanceType { get; private set; }

		/* 消費アイテムのID & 数 */
		public Dictionary<UserItemInfo, int> selectItems { get; private set; }
		/* 消費カードのID */
		public List<string> selectCardIds { get; private set; }
		/* ハマ専表示用 */
		public IDisplayChangeParameter returnParam { get; set; }
		public HomeSceneManager.DisplayState? fromState { get; set; }

		public CardEnhanceParameter(UserCardInfo card, CardEnhanceDisplay.EnhanceType enhanceType, Dictionary<UserItemInfo, int> selectItems, List<UserCardInfo> selectCards, float position = 0.0f) : base(position)
		{
			// With a null card, id stays null.
			if (card != null)
			{
				this.id = card.id;
			}
			// selectCardIds is always a list, possibly empty. selectItems stays null unless ITEM
			// mode receives a non-empty dictionary, which is copied entry by entry into a new one.
			this.selectCardIds = new List<string>();
			this.enhanceType = enhanceType;
			if (enhanceType == CardEnhanceDisplay.EnhanceType.ITEM)
			{
				if (selectItems != null && selectItems.Count > 0)
				{
					this.selectItems = new Dictionary<UserItemInfo, int>();
					foreach (var itemInfo in selectItems.Keys)
					{
						this.selectItems.Add(itemInfo, selectItems[itemInfo]);
					}
				}
			}
			else
			{
				if (selectCards != null && selectCards.Count > 0)
				{
					selectCards.ForEach(cardMaterial =>
					{
						this.selectCardIds.Add(cardMaterial.id);
					});
				}
			}
		}

		/// <summary>
		/// ITEM mode with no materials selected.
		/// </summary>
		public CardEnhanceParameter(UserCardInfo card, float position = 0.0f) : this(card, CardEnhanceDisplay.EnhanceType.ITEM, null, null, position)
		{

		}

		public void AttachReturnParam(CardEnhanceParameter param)
		{
			// A null source leaves returnParam and fromState unchanged.
			if (param == null)
			{
				return;
			}

			returnParam = param.returnParam;
			fromState = param.fromState;
		}
	}
}
