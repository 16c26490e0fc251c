/*
 * Shows one event's mission list and lets the player open a mission's details or claim rewards for
 * cleared missions. On enable it takes the event info from the display parameter, fetching it from
 * the server when none was passed, and builds the view. After the transition it opens the list
 * and, if a mission id was given and that mission is still open, shows its detail window. The
 * _busy flag blocks cell clicks while a detail window is open or a reward claim is running. It is
 * cleared when the window closes or when a list refresh finishes.
 */
using TalsaRa;
using Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEnum;
using Dalnomex.Api;
using Spine.Unity;

namespace Home.Mission
{
	/**
	 * クエスト表示画面
	 */
	public class MissionEventDisplay : HomeDisplayBase
	{
		/** クエストViewインスタンス */
		[SerializeField]
		private MissionEventView _view;

		/** 操作受付中フラグ */
		private bool _busy = false;
		/** 遷移画面用のスタンプアニメーション */
		SkeletonAnimation _stampAnimation;
		/// <summary>
		/// Set at the start of every transition; UpdateView and ReceiveMissionRewards read its
		/// eventId later.
		/// </summary>
		private MissionEventDisplayParameter _param;

		//============================================================
		// 初期化・終了処理
		//============================================================
		public override void OnStart()
		{
			this.RegisterScene(HomeSceneManager.DisplayState.MISSION_EVENT);
			this.SetActive(false);
		}

		/**
		 * 画面遷移開始
		 */
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			// Reset on each entry so a flag left set on an earlier visit does not block input.
			_busy = false;

			_param = Parameter.parameter as MissionEventDisplayParameter;

			// クエストインフォない場合は通信
			if (_param.eventInfo == null)
			{
				// The connection callback fills _param.eventInfo; if eventId is empty, nothing is
				// fetched and SetView receives the null info.
				yield return this.SetupEventInfo();
			}
				

			// View作成
			_view.SetView(_param.eventInfo, OnClickMissionCell);
			yield return 0;
		}

		/**
		 * 遷移処理完了
		 */
		protected override void OnHomeEnableComplete()
		{
			// Back returns to the previous display, handing over ReturnParam when one was
			// supplied.
			manager.ui.backButton.ClickOverrideAction = () =>
				{
					if (_param.ReturnParam == null) {
						manager.SwitchDisplayBlack(manager.prevState, null);
					} else {
						manager.SwitchDisplayBlack(manager.prevState, _param.ReturnParam);
					}
				};
			StartCoroutine(OpenView());
		}

		/**
		 * 画面から抜ける際の処理
		 */
		protected override void OnHomeDisableComplete()
		{
			_view.ListClear();
		}

		/**
		 * クエストリストを開く
		 */
		IEnumerator OpenView()
		{
			// Touches are disabled while the list opens and re-enabled only after any automatic
			// detail window has been requested.
			manager.ui.SetEnableColider(false);

			yield return _view.OpenList();
			if (_param != null && _param.missionId != null) {
				MissionListDetailInfo missionInfo = _param.eventInfo.GetMission(_param.missionId);
				if (missionInfo != null && missionInfo.status == MissionStatus.open) {
					this.ShowMissionListDetailWindow(missionInfo);
				}
			}
			manager.ui.SetEnableColider(true);
		}

		/**
         * クエスト情報押下時の処理
         * @param data クリックされたクエスト情報
         * @param thumbTransform サムネイルtransform
         */
		public void OnClickMissionCell(MissionListDetailInfo data, Transform thumbTransform)
		{
			// Clicks are ignored while busy; statuses other than open or cleared do nothing.
			if (_busy)
			{
				return;
			}
			if (data.status == MissionStatus.open)
			{
				ShowMissionListDetailWindow(data);
			}
			else if (data.status == MissionStatus.cleared)
			{
				StartCoroutine(ReceiveMissionRewards(data, thumbTransform));
			}
		}

		/** イベントデータを再取得 */
		IEnumerator SetupEventInfo()
		{
			if (_param == null || string.IsNullOrEmpty(_param.eventId)) { yield break; }

			yield return new EventMissionListConnection(dto =>
				{
					if (dto == null)
					{
						return false;
					}

					MissionListInfo info = new MissionListInfo(dto);
					// Only the event matching eventId is kept from the full mission list.
					_param.eventInfo = info.GetEvent(_param.eventId);

					return true;
				});
		}

		/**
		 * 詳細ウィンドウを表示する
		 */
		void ShowMissionListDetailWindow(MissionListDetailInfo data)
		{
			_busy = true;

			// The window's action opens the mission through the helper, then redraws the list with
			// the returned data, which also clears _busy.
			MissionDetailWindow window = MissionDetailWindow.Create(gameObject, data, manager, mission => {
				manager.missionHelper.WebOpen(mission, missionList => {
					UpdateView(missionList);
				});
			});
			window.OnCloseAction = () =>
			{
				_busy = false;
			};
			window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close);
			window.Open();
		}

		/**
		 * クエスト報酬受け取り
		 */
		IEnumerator ReceiveMissionRewards(MissionListDetailInfo data, Transform thumbTransform)
		{
			_busy = true;

			List<string> missionIds = new List<string>();
			missionIds.Add(data.mission.id);
			// The callback accepts every response; the refreshed list is read afterwards from
			// conn.missionListInfo.
			MissionProvideRewardsConnection conn = new MissionProvideRewardsConnection(missionIds, dto =>
				{
					return true;
				});
			yield return conn;

			float startTime = Time.time;

			if(_stampAnimation == null){
				_stampAnimation = Resources.Load<SkeletonAnimation>(DalnomexResourceDefine.SpineAnim.MISSION_CLEAR_SPINE_PATH);
			}

			SkeletonAnimation stamp = GameObject.Instantiate(_stampAnimation);
			// Depth is 21 for complete-type missions and 10 for all others.
			stamp.GetComponent<UIUnityRenderer>().depth =  data.mission.detail.missionType != GameEnum.MissionType.complete ? 10 : 21;

			AddChildWithLocalTransform(stamp.gameObject);
			stamp.transform.position = thumbTransform.transform.position;
			stamp.state.SetAnimation(0,"animation",false);
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.STAMP );

			// The 1.3-second wait counts from before the stamp was loaded. For example, startTime
			// 10.0 resumes on the first frame where Time.time exceeds 11.3.
			yield return new WaitUntil(() => {
				return Time.time - startTime > 1.3f;
			});

			Destroy (stamp.gameObject);

			MissionListEventInfo info = conn.missionListInfo.GetEvent(_param.eventId);
			// _busy stays set until UpdateList runs this callback, so clicks remain blocked during
			// the redraw.
			_view.UpdateList(info, () =>
				{
					_busy = false;
				});
		}

		/**
		 * MissionListInfoを取得して再描画
		 *
		 */
		public void UpdateView(MissionListInfo missionInfo)
		{
			MissionListEventInfo info = missionInfo.GetEvent(_param.eventId);
			_view.UpdateList(info, () =>
				{
					_busy = false;
				});
		}
	}

}
