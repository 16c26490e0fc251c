/*
 * Shows one row of the event story list, either as an event banner or as a story entry, depending
 * on the EventStoryVirtualCell bound to it. When the list binds data, UpdateCellView hides the
 * unused view, fills the chosen one and then activates it. Taps reach _OnClickCell through the
 * base ClickAction hook set in Start, and are forwarded to OnSelectCell with the bound virtual
 * cell. Banner textures come from the owning drag area as an EventStoryDragArea, and story images
 * come from a TextureAssetLoader.
 */
using System;

using UnityEngine;

using TalsaRa;
using Home.Playback;

namespace Home.Playback
{
	public class EventStoryRealCell : ListRealCellBase
	{
		[SerializeField] private UIWidget _eventView		= null;
		[SerializeField] private UIWidget _stageView		= null;
		[SerializeField] private UITexture _eventTexture	= null;
		[SerializeField] private UILabel _eventTerm			= null;
		[SerializeField] private UISprite _eventTermBg		= null;
		[SerializeField] private TextureAssetLoader _stageLoader = null;
		[SerializeField] private UILabel _stageTitle		= null;
		[SerializeField] private UILabel _stageSeq			= null;

		public UIWidget AreaWidget	{ get { return _eventView; } }
		public UIWidget StageWidget	{ get { return _stageView; } }
		/// <summary>
		/// Returns 0 when no virtual cell is bound or the bound cell is not an
		/// EventStoryVirtualCell.
		/// </summary>
		public int Sequence
		{
			get
			{
				var cell = this.GetVirtualCell() as EventStoryVirtualCell;
				if (cell != null)
				{
					return cell.Sequence;
				}

				return 0;
			}
		}

		public Action<EventStoryVirtualCell> OnSelectCell	{ get; set; }

		void Start()
		{
			// Clicks are only routed to this row's handler once Unity has run Start and pointed
			// the base ClickAction at it.
			this.ClickAction = this._OnClickCell;
		}

		void _OnClickCell( ListRealCellBase cellBase )
		{
			// The clicked cell passed in is ignored, and listeners receive this row's bound
			// virtual cell instead.
			if (this.OnSelectCell != null)
			{
				var vCell	= this.GetVirtualCell() as EventStoryVirtualCell;
				this.OnSelectCell.Invoke(vCell);
			}
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			var vCell = newCellData as EventStoryVirtualCell;

			// The other view is hidden first, and the chosen view is activated only after its text
			// and texture requests are set.
			if (vCell.IsEventCell)
			{
				this._stageView.gameObject.SetActive(false);
				this._SetEventCell(vCell);
				this._eventView.gameObject.SetActive(true);
			}
			else
			{
				this._eventView.gameObject.SetActive(false);
				this._SetStageCell(vCell);
				this._stageView.gameObject.SetActive(true);
			}
		}

		private void _SetEventCell(EventStoryVirtualCell vCell)
		{
			// The banner is delivered through a callback, so the texture can arrive after the
			// labels are already set.
			var area = this._dragArea as EventStoryDragArea;
			area.GetBannerTexture2D(vCell.Background, (texBnr) =>
										{
											this._eventTexture.mainTexture = texBnr;
										}
									);

			this._eventTerm.text		= vCell.Term;
			// The term background is drawn at 0.6 alpha for non-tower events and at 0 for tower
			// events.
			this._eventTermBg.alpha	= (vCell.IsTower == false) ? 0.6f : 0f;
		}

		private void _SetStageCell(EventStoryVirtualCell vCell)
		{
			// The image stays hidden until the load callback runs, and that callback shows it
			// whether or not isSuccess is true.
			this._stageLoader.texture.enabled = false;
			this._stageLoader.LoadAsset( vCell.Background,
										(isSuccess) =>
										{
											this._stageLoader.texture.enabled = true;
										}
									);
			this._stageTitle.text		= vCell.Title;
			this._stageSeq.text		= vCell.SubTitle;
		}
	}
}
