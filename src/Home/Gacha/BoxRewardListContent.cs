/*
 * Builds the scrollable prize list for one box gacha round and pages between rounds with the
 * previous and next buttons. SetupGachaPrizeList stores the round data and builds the first page
 * without a fade. The buttons then start _SetCurrentGachaPrize, which fades out, destroys the old
 * cells and stacks new ones in the container. A running _contentTop offset carries the layout from
 * cell to cell. _isBusy ignores clicks while a page change is still running.
 */
using TalsaRa;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using static DalnomexCommonAnimation;

namespace Home.Gacha
{
	public class BoxRewardListContent : MonoBehaviourExtend
	{
		private const int CONTENT_WIDTH = 524;
		private const int CELL_TOP_MARGIN = 22;
		private const int CONTENT_BOTTOM_MARGIN = 22;

		[SerializeField] private UILabel currentIndex;
		[SerializeField] private UILabel totalRound;
		[SerializeField] private DalnomexButtonBase prevButton;
		[SerializeField] private DalnomexButtonBase nextButton;
		[SerializeField] private UIScrollView _scrlView;
		[SerializeField] private GameObject _container;
		[SerializeField] private UIWidget _cWidget;
		[SerializeField] private PrizeGroupCell _prizeGroupPrefab;
		[SerializeField] private BoxRewardLastMsg _lastMsgPrefab;		

		/// <summary>
		/// Running pixel offset from the container top where the next cell begins; after a page is
		/// built it holds the total content height.
		/// </summary>
		private int _contentTop;
		private Network.BoxgachaAppearanceListInfo _prizes;
		private int	_prizeIdx;
		private bool _isBusy;

		public IEnumerator SetupGachaPrizeList(Network.BoxgachaAppearanceListInfo prizes, int index)
		{
			_prizes = prizes;
			// The index is a 1-based round number, so 3 becomes page index 2, and 0 or 1 become
			// page 0.
			_prizeIdx = Mathf.Max(index - 1, 0);

			totalRound.text = Localize.Get("gacha_box.reward_list_popup.pager", prizes.totalRound);

			yield return StartCoroutine(_SetCurrentGachaPrize(_prizeIdx, true));
		
			// The handlers are attached only after the first page is built, so clicks during setup
			// do nothing.
			prevButton.onClick = _MovePrevRound;
			nextButton.onClick = _MoveNextRound;
		}

		#region private
		void _MovePrevRound()
		{
			if (_isBusy)
				return;
			StartCoroutine(_SetCurrentGachaPrize(Mathf.Max(_prizeIdx - 1, 0)));		
		}

		void _MoveNextRound()
		{
			if (_isBusy)
				return;
			StartCoroutine(_SetCurrentGachaPrize(Mathf.Min(_prizeIdx + 1, _prizes.totalRound-1)));		
		}

		IEnumerator _SetCurrentGachaPrize(int newIdx, bool isFirst = false)
		{
			_isBusy = true;
			if (!isFirst)
			{
				var outEffect = CommonTransition.FadeOut(_cWidget);
				yield return outEffect.Play().WaitForCompletion();
			}
			// Layout restarts from zero because all previous cells are destroyed just below.
			_contentTop = 0;
			
			NGUITools.DestroyChildren(_container.transform);

			var roundNo = newIdx + 1;
			// On the final round, the last-round notice is stacked above the prize groups.
			if (_prizes.totalRound == roundNo)
			{
				_AddLastRoundMsg(roundNo);
			}
			// Passing roundNo gives the special-prize group its titled header; the regular group
			// below uses the default 0 and has no title.
			_AddPrizeGroupCell(_prizes.appearanceList[newIdx].specialPrizes, roundNo);
			_AddPrizeGroupCell(_prizes.appearanceList[newIdx].prizes);
			
			currentIndex.text = roundNo.ToString();

			_contentTop += CONTENT_BOTTOM_MARGIN;
			_cWidget.width = CONTENT_WIDTH;
			var scrlHeight = Mathf.FloorToInt(_scrlView.panel.height);
			// The widget is at least as tall as the scroll panel. For example, with a 400-pixel
			// panel and 254 pixels of content, the height stays 400.
			_cWidget.height = scrlHeight <= _contentTop ? _contentTop : scrlHeight;

			if (newIdx > 0)
			{
				prevButton.Enabled();
				prevButton.widget.alpha = 1.0f;
			}
			else
			{
				prevButton.Disable();
				prevButton.widget.alpha = 0.6f;
			}

			if (newIdx < _prizes.totalRound - 1)
			{
				nextButton.Enabled();
				nextButton.widget.alpha = 1.0f;
			}
			else
			{
				nextButton.Disable();
				nextButton.widget.alpha = 0.6f;
			}

			// Lets one frame pass before the scroll view is reset against the rebuilt content.
			yield return null;
			_scrlView.ResetPosition();
			if (!isFirst)
			{
				var inEffect = CommonTransition.FadeIn(_cWidget);
				yield return inEffect.Play().WaitForCompletion();
			}
			// The index changes only once the page is fully shown, so the clamping in the button
			// handlers always works from the visible round.
			_prizeIdx = newIdx;
			_isBusy = false;
		}

		/// <summary>
		/// The top margin is added before the cell is anchored, and the cell's own height is added
		/// after it, which moves _contentTop to the cell's bottom edge.
		/// </summary>
		private void _AddPrizeGroupCell(System.Collections.Generic.List<Network.BoxgachaPrizeInfo> prizes, int roundNo = 0)
		{
			_contentTop += CELL_TOP_MARGIN;

			var cell = Instantiate(_prizeGroupPrefab);
			cell.SetPrizeGroupInfo(prizes, roundNo);
			cell.MoveParentWithLocalTransform(_container);
			cell.SetLayer(_container.layer);
			cell.SetVerticalAnchor(_container.transform, _contentTop);

			_contentTop += cell.BoxHeight;
		}

		private void _AddLastRoundMsg(int lastRoundNo)
		{
			_contentTop += CELL_TOP_MARGIN;

			var cell = Instantiate(_lastMsgPrefab);
			cell.SetMessage(lastRoundNo);
			cell.MoveParentWithLocalTransform(_container);
			cell.SetLayer(_container.layer);
			cell.SetVerticalAnchor(_container.transform, _contentTop);

			_contentTop += cell.BoxHeight;			
		}
		#endregion
		public void ResetPosition()
		{
			_scrlView.ResetPosition();
		}
	}
}
