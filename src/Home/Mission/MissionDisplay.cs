/*
 * Shows the home screen's mission list. On enable it takes a mission list from the display
 * parameter or fetches one, picks a category tab, builds pooled real cells for both the mission
 * and event drag areas, then fills the active area with virtual cells. The intro fade-zoom-in is
 * built then but only played by OpenView after the enable completes. Tab taps, reward claims and
 * outside updates all fade the cells out, then run SetCategoryNum and SetMissionList to rebuild
 * badges and the list. The busy flag blocks cell clicks and the back button while the list
 * rebuilds or a window or claim runs. missionListPanel, inputCells and listDragArea all switch on
 * currentCategory, so it must be set before they are used.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalsaRa;
using Network;
using DG.Tweening;
using CommonAnimation = DalnomexCommonAnimation.CommonTransition;
using Dalnomex.Api;

namespace Home.Mission
{
	public class MissionDisplay : HomeDisplayBase
	{
		/// <summary>
		/// Sentinel that GetCategoryNotiNum returns for the event tab when nothing is claimable but
		/// some open event has zero progress, so SetCategoryNum shows a "new" badge instead of a
		/// count. Being negative, it never enables the claim-all button, which needs num &gt; 0.
		/// </summary>
		private const int HAS_NEW_NUM = -99;

		[SerializeField]
		MissionListEmptyController listEmptyController;
		[SerializeField]
		MissionRealCell missionRealCellPrefab;
		[SerializeField]
		UIWidget listTopWidget;
		[SerializeField]
		UIWidget listBottomWidget;
		[SerializeField]
		List<MissionCategoryTab> categoryTabs;
		[SerializeField]
		CompleteMissionContent _completeMissionContent;
		[SerializeField]
		DalnomexButtonBase _allProvideButton;
		[SerializeField]
		MissionEventListRealCell _missionEventRealCellPrefab;
		[SerializeField]
		UIPanel _missionPanel;
		[SerializeField]
		UIPanel _eventPanel;
		[SerializeField]
		ListDragArea _missionListArea;
		[SerializeField]
		ListDragArea _eventListArea;

		/// <summary>
		/// Current mission data; replaced after each fetch or claim, and read by the badge counts
		/// and SetMissionList.
		/// </summary>
		private MissionListInfo missionList;
		private List<ListVirtualCellBase> _virtualMissions = new List<ListVirtualCellBase>();
		private List<ListVirtualCellBase> _virtualEvents = new List<ListVirtualCellBase>();
		/// <summary>
		/// Intro sequence built on enable and played by OpenView; also reassigned by
		/// ReceiveMissionRewards and killed on disable.
		/// </summary>
		private Sequence seq;
		/// <summary>
		/// Stamp prefab, loaded lazily on the first claim and then reused for every later stamp.
		/// </summary>
		private Spine.Unity.SkeletonAnimation stampAnimation;
		/// <summary>
		/// Screen the back button returns to; recorded only when not coming back from the event
		/// screen, so a round trip through an event keeps the first value.
		/// </summary>
		private HomeSceneManager.DisplayState backState;
		private MissionDisplayParameter _param;

		public UIPanel missionListPanel
		{
			get { return currentCategory == GameEnum.MissionCategory.EVENT ? _eventPanel : _missionPanel; }
		}

		private List<ListVirtualCellBase> inputCells
		{
			get { return currentCategory == GameEnum.MissionCategory.EVENT ? _virtualEvents : _virtualMissions; }
		}

		private ListDragArea listDragArea
		{
			get { return currentCategory == GameEnum.MissionCategory.EVENT ? _eventListArea : _missionListArea; }
		}

		public bool busy { get; private set; }
		public GameEnum.MissionCategory currentCategory { get; private set; }

		public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.MISSION);
			_allProvideButton.onClick = () => StartCoroutine(ReceiveMissionRewardsAll());
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			// A failed date check aborts the enable before any data is loaded.
			if (!DalnomexErrorUtility.TryCheckChangeDate()) yield break;
			missionList = null;
			IDisplayChangeParameter changeParam = null;
			_param = null;
			// The parameter may carry a cached list, which skips the connection, and a return
			// parameter that the back button hands on.
			if (Parameter.parameter is MissionDisplayParameter) _param = Parameter.parameter as MissionDisplayParameter;
			if (_param != null && _param.returnParam != null) changeParam = _param.returnParam;
			if (_param != null && _param.missionList != null) missionList = _param.missionList;
			if (missionList == null)
			{
				// The callback stores the received list; yielding on the connection waits until it
				// is done.
				var conn = new MissionListConnection((dto) =>
				{
					missionList = new MissionListInfo(dto);
					return true;
				});
				yield return conn;
			}
			// Coming back from the event screen keeps the category and backState set earlier, so
			// the event tab stays selected.
			if (manager.currentState != HomeSceneManager.DisplayState.MISSION_EVENT)
			{
				if (_param != null) ChangeCategory(_param.category);
				else ChangeCategory(GameEnum.MissionCategory.DAILY);
				backState = manager.currentState;
			}
			SetCategoryNum();

			// Both areas get onePageRowCount real cells whatever the category, so switching tabs
			// later needs no new cells; only the area for the current category stays active.
			_missionListArea.ListClear();
			for (int i = 0; i < _missionListArea.onePageRowCount; ++i)
			{
				var realCell = MissionRealCell.Initialize(missionRealCellPrefab, OnClickMissionCell);
				_missionListArea.CellAdd(realCell);
			}

			_eventListArea.ListClear();
			for (int i = 0; i < _eventListArea.onePageRowCount; ++i)
			{
				var realCell = MissionEventListRealCell.Initialize(_missionEventRealCellPrefab, OnClickEventCell);
				_eventListArea.CellAdd(realCell);
			}
			if (currentCategory != GameEnum.MissionCategory.EVENT) _eventListArea.gameObject.SetActive(false);
			else _missionListArea.gameObject.SetActive(false);

			// The callback stores the sequence unplayed, so the list appears only when OpenView
			// plays it after the enable transition.
			yield return StartCoroutine(SetMissionList(s => seq = s));
			listEmptyController.SetStatus(false);
			manager.ui.backButton.ClickOverrideAction = () =>
			{
				if (busy) return;
				manager.SwitchDisplayBlack(backState, changeParam);
			};
			manager.ui.backButton.SetActive(true);
		}

		protected override void OnHomeEnableComplete()
		{
			StartCoroutine(OpenView());
		}

		protected override IEnumerator OnHomeDisableStartCoroutine()
		{
			yield break;
		}

		protected override void OnHomeDisableComplete()
		{
			if (seq != null) seq.Kill();
			DestroyAllImage();
			listDragArea.ListClear();
		}

		private IEnumerator OpenView()
		{
			// Scrolling and colliders stay off through the intro and come back only in the
			// tutorial popup's callback. If the parameter names a mission still in provide status,
			// its detail window opens there.
			listDragArea.ScrollEnable = false;
			manager.ui.SetEnableColider(false);
			yield return seq.Play().WaitForCompletion();

			manager.popupTutorialController.Show(PopupTutorialType.MISSION, () =>
			{
				if (_param != null && _param.missionId != null)
				{
					MissionListDetailInfo info = missionList.GetMission(_param.missionId);
					if (info != null && info.status == GameEnum.MissionStatus.provide) ShowMissionListDetailWindow(info);
				}
				listDragArea.ScrollEnable = true;
				manager.ui.SetEnableColider(true);
			});
		}

		/// <summary>
		/// Only event cells hold images to release.
		/// </summary>
		private void DestroyAllImage()
		{
			var cells = _eventListArea.DragObject.GetRealCellsAll();
			foreach (var item in cells)
			{
				MissionEventListRealCell eventCell = item as MissionEventListRealCell;
				if (eventCell != null) eventCell.DestroyImage();
			}
		}

		private void ChangeCategory(GameEnum.MissionCategory category)
		{
			if (currentCategory == category) return;
			currentCategory = category;
			foreach (var tab in categoryTabs)
			{
				tab.SetStatus(tab.category == currentCategory);
			}
		}

		private void SetCategoryNum()
		{
			bool all = false;
			foreach (var item in categoryTabs)
			{
				int num = GetCategoryNotiNum(item.category);
				if (num == HAS_NEW_NUM) item.SetNewNoti();
				else item.SetNoti(num);
				if (!all && num > 0) all = true;
			}
			SetAllProvideButtonActive(all);
		}

		/// <summary>
		/// For the event tab, fully received or locked events are skipped and cleared missions are
		/// summed across all the rest. Because result accumulates, hasNew is set only while no
		/// cleared mission has been found yet. Example: if one open event has progress 0 and none
		/// are cleared, the method returns HAS_NEW_NUM; if a later event has 2 cleared, it returns
		/// 2.
		/// </summary>
		private int GetCategoryNotiNum(GameEnum.MissionCategory category)
		{
			if (missionList == null) return 0;
			int result = 0;
			if (category == GameEnum.MissionCategory.EVENT)
			{
				bool hasNew = false;
				var events = missionList.GetEvents();
				foreach (var eventInfo in events)
				{
					if (eventInfo.allReceived || eventInfo.locked) continue;
					foreach (var item in eventInfo.list)
					{
						if (item.status == GameEnum.MissionStatus.cleared) result++;
					}
					if (result == 0) if (eventInfo.progress.Item1 == 0) hasNew = true;
				}
				if (result == 0 && hasNew) return HAS_NEW_NUM;
			}
			else
			{
				var missions = missionList.GetMissions(category);
				foreach (var item in missions)
				{
					if (item.status == GameEnum.MissionStatus.cleared) result++;
				}
			}
			return result;
		}

		/// <summary>
		/// Widgets are taken before ChangeCategory because GetCellWidgets reads whichever area the
		/// current category selects. Returns false when the tab is already selected.
		/// </summary>
		public bool OnTapCategory(GameEnum.MissionCategory category)
		{
			if (currentCategory == category) return false;
			var widgets = GetCellWidgets();
			ChangeCategory(category);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.CHANGE);
			UpdateMission(widgets);
			return true;
		}

		/// <summary>
		/// Fades out the old cells, then swaps the active area, refreshes badges and rebuilds the
		/// list, playing its fade-in at once. The complete-mission content closes immediately,
		/// without waiting for the fade.
		/// </summary>
		private void UpdateMission(List<UIWidget> cells)
		{
			listEmptyController.Hide();

			Sequence seq = CommonAnimation.FadeZoomOut(cells);
			seq.OnComplete(() =>
			{
				_missionListArea.gameObject.SetActive(currentCategory != GameEnum.MissionCategory.EVENT);
				_eventListArea.gameObject.SetActive(currentCategory == GameEnum.MissionCategory.EVENT);
				SetCategoryNum();
				StartCoroutine(SetMissionList(s => s.Play()));
			}).Play();
			_completeMissionContent.CloseContent();
		}

		/// <summary>
		/// Hides the panel and sets busy until the fade-in ends. Complete-type missions stay out of
		/// the list and go to _completeMissionContent; if there are several, the last one wins.
		/// </summary>
		private IEnumerator SetMissionList(Action<Sequence> callback)
		{
			missionListPanel.alpha = 0f;
			busy = true;
			inputCells.Clear();
			MissionListDetailInfo completeMissionInfo = null;

			if (currentCategory == GameEnum.MissionCategory.EVENT)
			{
				List<MissionListEventInfo> events = missionList.GetEvents();
				for (int i = 0; i < events.Count; i++)
				{
					inputCells.Add(new MissionEventListVirtualCell(inputCells.Count, events[i], listDragArea));
				}
			}
			else
			{
				List<MissionListDetailInfo> missions = missionList.GetMissions(currentCategory);
				for (int i = 0; i < missions.Count; i++)
				{
					if (missions[i].mission.detail.missionType != GameEnum.MissionType.complete)
					{
						inputCells.Add(new MissionVirtualCell(inputCells.Count, missions[i], listDragArea));
					}
					else
					{
						completeMissionInfo = missions[i];
					}
				}
			}
			if (completeMissionInfo != null)
			{
				_completeMissionContent.SetActive(true);
				_completeMissionContent.SetView(completeMissionInfo, OnClickMissionCell);
			}
			else _completeMissionContent.SetActive(false);

			// Waits a frame before measuring the widget positions.
			yield return null;

			// Example: with half height 640, a top widget at y 400 gives topHeight 240, and a
			// bottom widget at y -500 gives bottomHeight 150 (including the 10-unit margin).
			var screenHalfSize = ScreenManager.ScreenHalfSize;
			var topHeight = screenHalfSize.y - listTopWidget.transform.localPosition.y; 
			var bottomHeight = ScreenManager.ScreenHalfSize.y + listBottomWidget.transform.localPosition.y + 10;
		
			ListAreaSizeChanger sizeChanger = 
				new ListAreaSizeChanger(topHeight, bottomHeight, 0, 0);
			sizeChanger.ApplyTo(listDragArea);
			listEmptyController.ResetPosition(listDragArea.ViewRect);
			listDragArea.SetVirtualCellList(inputCells);
			listDragArea.SortUpdate();
			listDragArea.SetInitialize();
			// The event list moves its start edge by 10 and is reinitialized at position 0.
			if (currentCategory == GameEnum.MissionCategory.EVENT)
			{
				listDragArea.DragObject.edgeStart -= 10;
				listDragArea.DragObject.Initialize(0);
				listDragArea.DragObject.SetDragObjectPosition(0, false);
			}

			// A second frame passes so the real cells are filled before their widgets are
			// collected.
			yield return null;

			// The sequence is not played here; the caller's callback decides when. After the
			// fade-in and a short interval, it shows the empty view if there are no cells,
			// restores scrolling unless the tutorial is showing, and clears busy.
			Sequence _seq = CommonAnimation.FadeZoomIn(GetCellWidgets());

			missionListPanel.alpha = 1f;
			listDragArea.ScrollEnable = false;

			_seq.AppendInterval(DalnomexCommonAnimation.SHORT_DURATION);
			_seq.AppendCallback(() =>
			{
				if (inputCells.Count == 0) listEmptyController.Show();
				if (!manager.popupTutorialController.isShowing) listDragArea.ScrollEnable = true;
				busy = false;
			});
			callback(_seq);
		}

		/// <summary>
		/// Collects base widgets from the current area's real cells only; a cell of the other type
		/// is skipped.
		/// </summary>
		private List<UIWidget> GetCellWidgets()
		{
			List<UIWidget> widgets = new List<UIWidget>();
			var cells = listDragArea.DragObject.GetRealCellsAll();
			foreach (var item in cells)
			{
				if (currentCategory == GameEnum.MissionCategory.EVENT)
				{
					MissionEventListRealCell eventCell = item as MissionEventListRealCell;
					if (eventCell != null) widgets.Add(eventCell.BaseWidget);
				}
				else
				{
					MissionRealCell misCell = item as MissionRealCell;
					if (misCell != null) widgets.Add(misCell.cellBaseWidget);
				}
			}

			return widgets;
		}

		/// <summary>
		/// Provide status opens the detail window and cleared status claims the reward; any other
		/// status does nothing.
		/// </summary>
		public void OnClickMissionCell(MissionListDetailInfo data, Transform thumbTransform)
		{
			if (busy) return;

			if (data.status == GameEnum.MissionStatus.provide)
			{
				ShowMissionListDetailWindow(data);
			}
			else if (data.status == GameEnum.MissionStatus.cleared)
			{
				StartCoroutine(ReceiveMissionRewards(data, thumbTransform));
			}
		}

		public void OnClickEventCell(MissionListEventInfo data)
		{
			if (busy) return;
			MissionEventDisplayParameter param = new MissionEventDisplayParameter();
			param.eventId = data.missionEventId;
			param.eventInfo = data;
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MISSION_EVENT, param);
		}

		/// <summary>
		/// busy stays set until the window's close button. A mission opened from the window
		/// refreshes the list through UpdateView with the list passed back.
		/// </summary>
		private void ShowMissionListDetailWindow(MissionListDetailInfo data)
		{
			busy = true;
			var window = MissionDetailWindow.Create(gameObject, data, manager, mission =>
			{
				manager.missionHelper.WebOpen(mission, missionList =>
				{
					UpdateView(missionList);
				});
			});
			window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
			{
				window.Close();
				busy = false;
			});
			window.Open();
		}

		/// <summary>
		/// Claims one mission, then plays the stamp at the tapped thumbnail, with a higher depth
		/// for complete-type missions. It holds until 1.3 s after the connection returned, then
		/// fades out and rebuilds. busy is cleared only by the rebuilt list's sequence.
		/// </summary>
		private IEnumerator ReceiveMissionRewards(MissionListDetailInfo data, Transform thumbTransform)
		{
			busy = true;
			listDragArea.ScrollEnable = false;
			List<string> missionIds = new List<string>();
			missionIds.Add(data.mission.id);
			var conn = new MissionProvideRewardsConnection(missionIds, (dto) => 
			{
				return true;
			});
			yield return conn;

			if (data.mission.detail.missionType == GameEnum.MissionType.complete)
			{
				_completeMissionContent.ChangeButtonView();
			}

			float startTime = Time.time;
			if (stampAnimation == null) stampAnimation = Resources.Load<Spine.Unity.SkeletonAnimation>(DalnomexResourceDefine.SpineAnim.MISSION_CLEAR_SPINE_PATH);
			Spine.Unity.SkeletonAnimation stamp = Instantiate(stampAnimation);
			stamp.GetComponent<UIUnityRenderer>().depth = data.mission.detail.missionType != GameEnum.MissionType.complete ? 10 : 21;
			AddChildWithLocalTransform(stamp.gameObject);
			stamp.transform.position = thumbTransform.position;
			stamp.state.SetAnimation(0, "animation", false);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.STAMP);

			missionList = conn.missionListInfo;
			yield return new WaitUntil(() => Time.time - startTime > 1.3f);

			Destroy(stamp.gameObject);
			seq = CommonAnimation.FadeZoomOut(GetCellWidgets());
			seq.AppendCallback(() =>
			{
				SetCategoryNum();
				StartCoroutine(SetMissionList(s => s.Play()));
			}).Play();
		}

		/// <summary>
		/// Asks for confirmation and polls each frame until the window object compares equal to
		/// null. An empty id list is sent, and null rewards end the coroutine without updating the
		/// list.
		/// </summary>
		private IEnumerator ReceiveMissionRewardsAll()
		{
			if (busy) yield break;

			bool isNext = false;
			DalnomexCommonWindowBase w1 = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
			w1.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
				.SetTitle(Localize.Get("mission.window.all_provide_confirm.title"))
				.SetMessage(Localize.Get("mission.window.all_provide_confirm.message"))
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, w1.Close)
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => { isNext = true; w1.Close(); });
			w1.Open();
			while (w1 != null) yield return 0;
			if (!isNext) yield break;

			var conn = new MissionProvideRewardsConnection(new List<string>(), (dto) => 
			{
				return true;
			});
			yield return conn;
			if (conn.rewards == null) yield break;

			missionList = conn.missionListInfo;
			// The list is rebuilt only when the rewards window closes.
			var w2 = MissionRewardRecieveAllWindow.Create(gameObject);
			w2.Initialize(new GiftOpenListInfo(conn.rewards));
			w2.OnCloseAction = () => UpdateMission(GetCellWidgets());
			w2.Open();
		}

		/// <summary>
		/// Entry point for an outside refresh: takes the new list and runs the same fade-out and
		/// rebuild.
		/// </summary>
		public void UpdateView(MissionListInfo missionInfo)
		{
			missionList = missionInfo;
			UpdateMission(GetCellWidgets());
		}

		/// <summary>
		/// Affects only the drag area of the current category.
		/// </summary>
		public override void SetEnableInputAction(bool enable)
		{
			listDragArea.ScrollEnable = enable;
		}

		/// <summary>
		/// The disabled state is also dimmed to alpha 0.3.
		/// </summary>
		private void SetAllProvideButtonActive(bool active)
		{
			if (active)
			{
				_allProvideButton.Enabled();
				_allProvideButton.widget.alpha = 1f;
			}
			else
			{
				_allProvideButton.Disable();
				_allProvideButton.widget.alpha = 0.3f;
			}
		}
	}

	/// <summary>
	/// Carries the data for opening the mission screen: a return parameter for the back button, an
	/// optional cached list that skips the fetch, the first tab to show, and a mission id whose
	/// detail window opens after the intro if it is still in provide status.
	/// </summary>
	public class MissionDisplayParameter : IDisplayChangeParameter
	{
		public IDisplayChangeParameter returnParam { get; set; }
		public MissionListInfo missionList { get; set; }
		public GameEnum.MissionCategory category { get; set; }
		public string missionId { get; set; }
	}
}
