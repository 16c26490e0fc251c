/*
 * Builds and shows a popup that lists score rewards or grade rewards. Each public Open method
 * stores the close callback, prepares the reward list and starts one of the two _OpenWindow
 * coroutines. Each coroutine creates a common window, puts a new copy of the content prefab into
 * it and fills it, then waits a frame before resetting the content position and opening the popup.
 * CloseWindow is the popup's button handler: it runs the stored callback, then closes the popup.
 * _selectPopup, _content and OnCallBack hold only the latest window's objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;
using GameEnum;

namespace Home
{
	public class AchievementRewardWindow : TalsaRa.MonoBehaviourExtend
	{

		[SerializeField]
		AchievementListContent _contentPrefab;

		DalnomexCommonWindowBase _selectPopup;
		AchievementListContent _content;

		Action OnCallBack;

		/// <summary>
		/// The callback is stored before the empty check, so a null or empty list opens nothing but
		/// still replaces the earlier callback.
		/// </summary>
		public void OpenListWindow(GameObject parent,int score, List<EventScoreRewardInfo> rewards,Action oncallback=null) {
			OnCallBack = oncallback;
			if (rewards == null || 0 == rewards.Count)
				return;

			StartCoroutine (_OpenWindow (parent, score, rewards, true));
		}


		public void OpenBigBossListWindow(GameObject parent,int score, List<EventScoreRewardInfo> rewards,Action oncallback=null) {
			OnCallBack = oncallback;
			if (rewards == null || 0 == rewards.Count)
				return;

			StartCoroutine (_OpenWindow (parent, score, rewards, true, isBigBoss: true));
		}

		/// <summary>
		/// Keeps only rewards whose requiredScore is above beforeTotal. For example, with
		/// beforeTotal 500, rewards needing 500 and 600 give just the 600 one. There is no empty
		/// check here, so the window opens even when nothing is kept.
		/// </summary>
		public void OpenWindow(GameObject parent,EventResultInfo result,Action oncallback=null) {

			OnCallBack = oncallback;


			List<EventScoreRewardInfo> listRewards = new List<EventScoreRewardInfo> ();

			for (int i = 0; i < result.rewardList.Count; i++) {

				if(result.rewardList[i].requiredScore > result.beforeTotal){
					listRewards.Add(result.rewardList[i]);
				}
			}

						
			StartCoroutine (_OpenWindow (parent, result.afterTotal, listRewards));

		}

		public void OpenBigBossWindow(GameObject parent,EventResultInfo result,Action oncallback=null) {

			OnCallBack = oncallback;


			List<EventScoreRewardInfo> listRewards = new List<EventScoreRewardInfo> ();

			for (int i = 0; i < result.rewardList.Count; i++) {

				if(result.rewardList[i].requiredScore > result.beforeTotal){
					listRewards.Add(result.rewardList[i]);
				}
			}


			StartCoroutine (_OpenWindow (parent, result.afterTotal, listRewards,isBigBoss:true));

		}

		IEnumerator _OpenWindow(GameObject parent,int totalScore, List<EventScoreRewardInfo> rewards,bool isAbsoluteList = false, bool isBigBoss = false) {

			// The title depends on both flags: whether the popup shows the full list or the
			// rewards just earned, and whether it is the big boss variant.
			string titleKey;
			if (isBigBoss) {
				titleKey = isAbsoluteList ? "home.quest.bigboss.score_reward.list.title" : "home.quest.bigboss.score_reward.get.title";
			} else {
				titleKey = isAbsoluteList ? "home.quest.score_reward.list.title" : "home.quest.score_reward.get.title";
			}

		_selectPopup = DalnomexCommonWindowBase.CreateCommonWindow (parent);
			_selectPopup.SetWindowSize<DalnomexCommonWindowBase> (DalnomexCommonWindowBase.WindowSize.SIZE_L)
					.SetTitle<DalnomexCommonWindowBase>(Localize.Get(titleKey))
					.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK,CloseWindow);

		_content = Instantiate (_contentPrefab);
			_selectPopup.AddContents<DalnomexCommonWindowBase> (_content.gameObject);

		_content.SetupAchievementList (totalScore, rewards,isAbsoluteList, isBigBoss);


		// ResetPosition and Open run one frame after the content is filled.
		yield return null;

			_content.ResetPosition ();

			_selectPopup.Open ();

		}

		public void OpenGradeRewardWindow(GameObject parent,QuestStageGrade before, QuestStageGrade after, StageInfo stage, List<EventGradeRewardInfo> rewards,Action oncallback=null) {


			OnCallBack = oncallback;

			StartCoroutine (_OpenWindow (parent, before, after, stage, rewards));

		}

		IEnumerator _OpenWindow(GameObject parent,QuestStageGrade before, QuestStageGrade after, StageInfo stage, List<EventGradeRewardInfo> rewards) {

			_selectPopup = DalnomexCommonWindowBase.CreateCommonWindow (parent);
			// This is a medium window with the extra value 650 and a single close button, unlike
			// the large OK window used for score rewards.
			_selectPopup.SetWindowSize<DalnomexCommonWindowBase> (DalnomexCommonWindowBase.WindowSize.SIZE_M,650)
				.SetTitle<DalnomexCommonWindowBase>(Localize.Get("home.quest.grade_reward.get.title"))
				.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE,CloseWindow);

			_content = Instantiate (_contentPrefab);
			_selectPopup.AddContents<DalnomexCommonWindowBase> (_content.gameObject);

			_content.SetupGradeRewardList (before,after,stage,rewards);


			yield return null;

			_content.ResetPosition ();

			_selectPopup.Open ();

		}

		/// <summary>
		/// The callback runs before Close. _selectPopup is then cleared, so this needs a popup that
		/// was opened and not yet closed.
		/// </summary>
		public void CloseWindow() {
			if (null != OnCallBack)
				OnCallBack ();
			_selectPopup.Close ();
			_selectPopup = null;
		}
}
}
