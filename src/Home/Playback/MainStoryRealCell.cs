/*
 * Shows one row of the main story list, either as an area entry or as a stage entry, depending on
 * the MainStoryVirtualCell bound to it. UpdateCellView hides the unused view, fills the chosen one
 * and then activates it. Taps go through the base ClickAction, set in Start, to OnSelectCell with
 * the bound virtual cell. Both views load their images through their own TextureAssetLoader.
 */
using System;

using UnityEngine;

using TalsaRa;
using Home.Playback;

namespace Home.Playback
{
	public class MainStoryRealCell : ListRealCellBase
	{
		[SerializeField] UIWidget			_areaView	= null;
		[SerializeField] UIWidget			_stageView	= null;
		[SerializeField] TextureAssetLoader	_areaLoader	= null;
		[SerializeField] UILabel			_areaTitle	= null;
		[SerializeField] UILabel			_areaSeq	= null;
		[SerializeField] TextureAssetLoader _stageLoader	= null;
		[SerializeField] UILabel			_stageTitle	= null;
		[SerializeField] UILabel			_stageSeq	= null;

		public UIWidget AreaWidget	{ get { return _areaView; } }
		public UIWidget StageWidget	{ get { return _stageView; } }
		/// <summary>
		/// Returns 0 when no virtual cell is bound or the bound cell is not a MainStoryVirtualCell.
		/// </summary>
		public int Sequence
		{
			get
			{
				var cell = this.GetVirtualCell() as MainStoryVirtualCell;
				if (cell != null)
				{
					return cell.Sequence;
				}

				return 0;
			}
		}

		public Action<MainStoryVirtualCell> OnSelectCell	{ get; set; }

		void Start()
		{
			// Taps are only forwarded after Unity has called Start and this hook is set.
			ClickAction = this._OnClickCell;
		}

		void _OnClickCell( ListRealCellBase cellBase )
		{
			// Listeners receive this row's bound virtual cell, not the cell argument.
			if (this.OnSelectCell != null)
			{
				var vCell	= this.GetVirtualCell() as MainStoryVirtualCell;
				this.OnSelectCell.Invoke(vCell);
			}
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			var vCell = newCellData as MainStoryVirtualCell;

			// The views are switched so that the shown view is activated only after its content
			// has been set.
			if (vCell.IsAreaCell)
			{
				this._stageView.gameObject.SetActive(false);
				this._SetAreaCell(vCell);
				this._areaView.gameObject.SetActive(true);
			}
			else
			{
				this._areaView.gameObject.SetActive(false);
				this._SetStageCell(vCell);
				this._stageView.gameObject.SetActive(true);
			}
		}

		void _SetAreaCell(MainStoryVirtualCell vCell)
		{
			// The image is hidden until the load callback, which shows it even when isSuccess is
			// false.
			this._areaLoader.texture.enabled = false;
			this._areaLoader.LoadAsset( vCell.Background,
																(isSuccess) =>
																{
																	this._areaLoader.texture.enabled = true;
																}
															);

			this._areaTitle.text	= vCell.Title;
			this._areaSeq.text		= vCell.SubTitle;
		}

		void _SetStageCell(MainStoryVirtualCell vCell)
		{
			// Same hide-until-loaded pattern as the area view, using the stage loader.
			this._stageLoader.texture.enabled = false;
			this._stageLoader.LoadAsset( vCell.Background,
										(isSuccess) =>
										{
											this._stageLoader.texture.enabled = true;
										}
									);

			this._stageTitle.text	= vCell.Title;
			this._stageSeq.text		= vCell.SubTitle;
		}
	}
}
