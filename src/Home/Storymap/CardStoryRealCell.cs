/*
 * Reusable row view for the card story list. When a CardStoryVirtualCell is bound, it looks up the
 * master card data and fills in the name, title, new mark, rarity, attribute colour and thumbnail.
 * A click forwards the bound virtual cell through OnSelectCell.
 */
using TalsaRa;

using System;
using UnityEngine;
using Network;

namespace Home.Storymap
{
	public class CardStoryRealCell : ListRealCellBase
	{
		[SerializeField]
		private UIWidget _container = null;

		[SerializeField]
		private UILabel _cardName = null;

		[SerializeField]
		private UILabel _title;

		[SerializeField]
		private UISprite _newIcon = null;

		[SerializeField]
		private UIWidget _cardIcon;

		[SerializeField]
		private CardRarityView _cardRarity = null;

		[SerializeField]
		private UISprite _labelBase = null;
		
		private DalnomexThumbnailController _thumb;

		public CardStoryRealCell()
		{
		}

		public Action<CardStoryVirtualCell> OnSelectCell { get; set; }

		public int Sequence
		{
			get
			{
				var realCell = GetVirtualCell() as CardStoryVirtualCell;
				if (realCell != null)
				{
					// Returns 0 when no card story cell is bound.
					return realCell.Sequence;
				}

				return 0;
			}
		}

		public UIWidget CellWidget
		{
			get
			{
				return _container;
			}
		}

		private void Awake()
		{
			// Routes the base class's click action to the handler that forwards the bound cell.
			ClickAction = _OnClickCell;
		}

		private void _OnClickCell(ListRealCellBase cellBase)
		{
			if (null != OnSelectCell)
			{
				var cellData = GetVirtualCell() as CardStoryVirtualCell;
				OnSelectCell(cellData);
			}
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			var cell = newCellData as CardStoryVirtualCell;
			_container.transform.localPosition = Vector3.zero;
			// A cell built from null story info has no status, so its container, icon and new mark
			// are hidden.
			if (cell.StoryStatus == null)
			{
				_container.gameObject.SetActive(false);
				_cardIcon.gameObject.SetActive(false);
				_newIcon.gameObject.SetActive(false);
				return;
			}
			
			var cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(cell.StoryInfo.cardId);
			_cardName.text = cardInfo.name;
			_title.text = cell.StoryInfo.title;
			
			_newIcon.gameObject.SetActive(cell.IsNewStory);
			_container.gameObject.SetActive(true);
			_cardIcon.gameObject.SetActive(true);
			_cardRarity.SetRarity(cardInfo.rarity);
			
			// The card's attribute indexes the shared colour table for the label background.
			_labelBase.color = GameDefine.ATTRIBUTE_COLOR[cardInfo.attribute];

			// The thumbnail controller is created on first display and reused each time the cell
			// is rebound.
			if (_thumb == null)
			{
				_thumb = DalnomexThumbnailController.Create(_cardIcon.gameObject, _cardIcon.width);
				_thumb.SetDepth(_cardIcon.depth + 1);
			}
			_thumb.UpdateCardBase(cardInfo);
		}
	}
}
