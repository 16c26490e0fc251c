/*
 * Drives the mission list for one event. SetView fills the drag area with one page of real cells
 * and splits the event's missions into list entries plus a single complete mission, which is shown
 * in separate content. It then builds the list over two frames and returns a fade-zoom-in sequence
 * without playing it. OpenList plays that sequence later. UpdateList fades the current cells out,
 * rebuilds the list, and plays the new sequence right away. Scrolling stays disabled until each
 * fade-in ends.
 */
using TalsaRa;
using DG.Tweening;
using Network;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Home.Mission
{
	public class MissionEventView : MonoBehaviourExtend
	{
		[SerializeField]
		private ListDragArea _listDragArea;
		[SerializeField]
		private MissionRealCell _missionRealCellPrefab;
		[SerializeField]
		private UIWidget _listTopWidget;
		[SerializeField]
		private UIWidget _listBottomWidget;
		[SerializeField]
		private CompleteMissionContent _completeMissionContent;
		[SerializeField]
		private UIPanel _missionListPanel;

		/// <summary>
		/// Holds the last mission of type complete found in the list, or null if there is none.
		/// </summary>
		private MissionListDetailInfo _completeMissionInfo;
		private Action<MissionListDetailInfo, Transform> _onClickCell;
		private List<ListVirtualCellBase> _inputCells;
		private Sequence _seq;
		/// <summary>
		/// Set when UpdateList receives null; the previous entries are rebuilt and the complete
		/// content is told to show as cleared.
		/// </summary>
		private bool _forceCleared;
		MissionListEventInfo _info;

		public void SetView(MissionListEventInfo info, Action<MissionListDetailInfo, Transform> onClickCell)
		{
			_info = info;
			_forceCleared = false;

			//List初期化
			_listDragArea.ListClear();

			// One real cell is created per visible row, and the real cells are reused as the
			// virtual entries scroll.
			for (int i = 0; i < _listDragArea.onePageRowCount; i++)
			{
				var go = MissionRealCell.Initialize(_missionRealCellPrefab, onClickCell);
				_listDragArea.CellAdd(go);
			}

			this._onClickCell = onClickCell;
			CreateInputCells(info);

			_listDragArea.ScrollEnable = false;

			// The sequence is only stored here; OpenList needs _seq, which is set only after
			// SetMissionList has passed its two yielded frames.
			StartCoroutine(SetMissionList((s) => { _seq = s; }));
		}

		private void CreateInputCells(MissionListEventInfo info)
		{
			_completeMissionInfo = null;
			_inputCells = new List<ListVirtualCellBase>();

			var list = info.list;

			for (int i = 0; i < list.Count; i++)
			{
				var item = list[i];

				if (item.mission.detail.missionType != GameEnum.MissionType.complete)
				{
					// Index is the count added so far, so indices stay contiguous when complete
					// missions are skipped; types [normal, complete, normal] give indices 0 and 1.
					_inputCells.Add(new MissionVirtualCell(_inputCells.Count, item, _listDragArea));
				}
				else
				{
					_completeMissionInfo = item;
				}
			}
		}

		public IEnumerator OpenList()
		{
			yield return _seq.Play().WaitForCompletion();
		}

		public void UpdateList(MissionListEventInfo info, Action onComplete = null)
		{
			//List更新
			_info = info;
			if (info != null)
			{
				_forceCleared = false;
				CreateInputCells(info);
			}
			else
			{
				// With null info, _inputCells and _completeMissionInfo keep their previous
				// contents.
				_forceCleared = true;
			}

			//スクロールエリア更新
			_listDragArea.ScrollEnable = false;
			// The rebuild starts only after the fade-out completes, and the new fade-in sequence
			// is played immediately instead of being stored.
			var fadeZoomOutSeq = DalnomexCommonAnimation.CommonTransition.FadeZoomOut(GetCellWidgets());
			fadeZoomOutSeq.OnComplete(() => 
			{
				StartCoroutine(SetMissionList((s) =>
				{
					s.Play();
					if (onComplete != null)
					{
						onComplete();
					}
				}));
			}).Play();


			_completeMissionContent.CloseContent();
		}

		public void ListClear()
		{
			_listDragArea.ListClear();
		}

		/// <summary>
		/// Returns the event's end time formatted with the exchange time format, or an empty string
		/// when there is no info or the end is 0 or less.
		/// </summary>
		string GetTerm()
		{
			if(_info != null && _info.masterInfo.term.end > 0)
			{
				return TimeUtility.ConvertUnixToJST(_info.masterInfo.term.end).ToString(Localize.Get("exchange.time.format"));
			}

			return string.Empty;
		}

		IEnumerator SetMissionList(Action<Sequence> callback)
		{
			_missionListPanel.alpha = 0f;

			if (_completeMissionInfo != null)
			{
				_completeMissionContent.SetActive(true);
				_completeMissionContent.SetView(_completeMissionInfo, _onClickCell, GetTerm(), _forceCleared);
			}
			else
			{
				_completeMissionContent.SetActive(false);
			}

			// The list area is measured one frame after the complete content is shown or hidden.
			yield return null;

			var half = ScreenManager.ScreenHalfSize;
			// Top and bottom insets are measured from the screen's half height; for example, a
			// half height of 640 and a top widget at y 400 give a top inset of 240.
			float topHeight = half.y - _listTopWidget.transform.localPosition.y;
			float bottomHeight = ScreenManager.ScreenHalfSize.y + _listBottomWidget.transform.localPosition.y + 10f; //MissionRealCellの影位置が10上がっているため帳尻合わせに足す
			ListAreaSizeChanger lasc = new ListAreaSizeChanger(topHeight, bottomHeight, 0f, 0f);
			lasc.ApplyTo(_listDragArea);
			_listDragArea.SetVirtualCellList(_inputCells);
			_listDragArea.SortUpdate();

			_listDragArea.SetInitialize();

			yield return null;

			// This local shadows the _seq field, which is assigned only by the callback that
			// SetView passes in.
			var _seq = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(GetCellWidgets());

			_missionListPanel.alpha = 1f;
			_listDragArea.ScrollEnable = false;
			_seq.AppendCallback(() =>
			{
				_listDragArea.ScrollEnable = true;
			});

			callback(_seq);
		}

		private List<UIWidget> GetCellWidgets()
		{
			List<UIWidget> widgetLs = new List<UIWidget>();
			// Only real cells that are MissionRealCell contribute their base widget to the fade
			// animations.
			ReadOnlyCollection<ListRealCellBase> cells = _listDragArea.DragObject.GetRealCellsAll();

			foreach (ListRealCellBase cell in cells)
			{
				MissionRealCell missionRealCell = cell as MissionRealCell;
				if (missionRealCell != null)
				{
					widgetLs.Add(missionRealCell.cellBaseWidget);
				}
			}

			return widgetLs;
		}
	}
}
