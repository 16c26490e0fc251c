/*
 * Runs the screen shown when training ends. On activation it reads the character IDs from the
 * parameter's frame list and picks one at random for the finishing effect. It reads every target's
 * intimacy before and after the multi-end request. It then plays the effect, the reward popup and
 * one intimacy-level popup per changed character, in that order. In the main tutorial, speech and
 * highlights are laid over these popups and the flow ends by closing the tutorial. Otherwise a
 * retry window lets the player restart the same frames or send the characters back to waiting.
 */
using TalsaRa;
using TalsaRa.InvokeExtension;
using JsonFx.Json;
using Dalnomex;
using Dalnomex.Api;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Home.Training
{
	public class TrainingCompleteController : TrainingUIControllerBase
	{
		#region Field

		[SerializeField]
		private TrainingCompleteUI _view;

		/// <summary>
		/// Opened once for each target whose intimacy level differs before and after the end
		/// request.
		/// </summary>
		[SerializeField]
		private IntimacyRewardWindow _intimacyReward;

		/// <summary>
		/// Opened once with the full reward list from the end request, and skipped when that list
		/// is null.
		/// </summary>
		[SerializeField]
		private TrainingRewardWindow _trainingReward;

		/// <summary>
		/// Shown only outside the main tutorial, after all popups. Its OK and cancel buttons call
		/// RetryOK and RetryCancel.
		/// </summary>
		[SerializeField]
		private TrainingRetryWindow _retry;

		/// <summary>トレーニング対象キャラ</summary>
		private List<string> _targets;

		#endregion Field

		#region Method

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// Hides the intimacy and name views, so nothing is visible until PlayCompleteEffect
			// turns the intimacy view on.
			_view.Initialize();
		}

		/// <summary>
		/// 渡されたタイプがこのスクリプトに当てはまるか
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		protected override bool IsActiveUIType(TrainingDefine.TRAINING_UI_TYPE type)
		{
			return type == TrainingDefine.TRAINING_UI_TYPE.COMPLETE;
		}

		/// <summary>
		/// UIが表示される時に行う処理
		/// </summary>
		protected override void SetupOnActiveUI(TrainingActiveParameter parameter)
		{
			base.SetupOnActiveUI(parameter);

			StopFinishEffect(parameter);
		}

		/// <summary>
		/// UIが表示された直後に実行する処理
		/// </summary>
		/// <returns></returns>
		protected override IEnumerator OnActiveUI()
		{
			UIHide();
			// Rebuilt on every activation in frame-list order. IntimacyRewardPopup and RetryCancel
			// read this same list later, so their indexes line up with it.
			_targets = new List<string>();

			// トレーニング対象のキャラを取得。
			foreach (TrainingFrameInfo frame in _parameter.FrameList)
			{
				_targets.Add(frame.CharacterId);
			}

			// 演出するトレーニング対象キャラはランダムに決める。
			int r = UnityEngine.Random.Range(0, _targets.Count);
			// The int overload of Random.Range excludes the upper bound, so 3 targets give r as 0,
			// 1 or 2. The frame list must hold at least one entry for this index to exist.
			string characterId = _targets[r];

			// トレーニング前の親密度（通信前なので更新前読み込み分）。
			UserCharacterIntimacyInfo beforeIntimacy = GetIntimacy(characterId);
			// Taken before RequestComplete runs, one entry per target in _targets order, so it can
			// be compared by index with the list taken after the request.
			List<UserCharacterIntimacyInfo> beforeIntimacyList = GetIntimacyList(_targets);
			{
				// 親密度初期状態
				_view.IntimacyBefore(characterId);
			}


			// トレーニング終了APIを実行し、レスポンスを取得。
			List<TrainingMultiEndListResponseData> rewards = null;
			// The callback runs only when the request succeeds, so on failure rewards stays null
			// and TrainingRewardPopup returns at once.
			yield return RequestComplete(
				_targets,
				_rewards =>
				{
					rewards = _rewards;
				});

			// トレーニング後の親密度（通信後なので更新済み）。
			UserCharacterIntimacyInfo afterIntimacy = GetIntimacy(characterId);
			// Read after the request in the same order as the earlier list, so index i in both
			// lists refers to _targets[i].
			List<UserCharacterIntimacyInfo> afterIntimacyList = GetIntimacyList(_targets);

			// 完了演出を再生する。
			yield return _view.PlayCompleteEffect(characterId, beforeIntimacy, afterIntimacy);

			// 報酬ポップアップを表示する。
			yield return TrainingRewardPopup(rewards, _trainingTopDispaly.IsMainTutorial);

			// チュートリアルの処理です。
			if (_trainingTopDispaly.IsMainTutorial)
			{
				// Holds the flow until the tutorial speech is dismissed, so the intimacy popups
				// open only after it.
				yield return PlayMiddleTutorial();
			}

			// 親密度アップポップアップを表示する。
			yield return IntimacyRewardPopup(beforeIntimacyList, afterIntimacyList);


			// 終了分岐
			if (_trainingTopDispaly.IsMainTutorial)
			{
				// チュートリアル終了。
				EndTutorial();
				// The tutorial path ends here, so the retry window never opens during the main
				// tutorial.
				yield break;
			}

			OpenRetryPopup();
		}

		/// <summary>
		/// 親密度リスト取得
		/// </summary>
		/// <param name="characters"></param>
		/// <returns></returns>
		private List<UserCharacterIntimacyInfo> GetIntimacyList(List<string> characters)
		{
			List<UserCharacterIntimacyInfo> list = new List<UserCharacterIntimacyInfo>();
			foreach (string chara in characters)
			{
				// Adds one entry per ID in the same order, so a repeated ID yields a repeated
				// entry.
				list.Add(GetIntimacy(chara));
				Debug.Log(TrainingHelper.Message($"GetIntimacyList chara={chara} level={GetIntimacy(chara).level}"));
			}
			return list;
		}

		private UserCharacterIntimacyInfo GetIntimacy(string characterId)
		{
			// Reads the value the data manager holds at call time. OnActiveUI calls this before
			// and after the end request to get two snapshots.
			return DalnomexDataManager.GetUser().GetUserCharacter(characterId).intimacy;
		}

		/// <summary>
		/// トレーニング終了時のAPI通信
		/// </summary>
		/// <param name="characterIds"></param>
		/// <param name="callback"></param>
		/// <returns></returns>
		private IEnumerator RequestComplete(List<string> characterIds, Action<List<TrainingMultiEndListResponseData>> callback)
		{
			List<TrainingMultiEndListResponseData> rewards = null;

			bool success = false;
			// The first delegate receives the success flag. The third receives the three response
			// objects and returns whether they are usable.
			yield return StartCoroutine(TrainingHelper.ExecuteMultiEndAPI(
				e => { success = e; },
				characterIds,
				(dto1, dto2, dto3) =>
				{
					// 通信エラー時の処理はAPI側でやってくれる
					if (dto1 == null || dto2 == null)
					{
						return false;
					}

					// 後の処理で使うので記録
					rewards = new List<TrainingMultiEndListResponseData>(dto1.list);

					// The third response is optional. When it is present, it updates missions
					// through a HomeSceneManager found on a parent, and nothing happens if none
					// exists.
					if (dto3 != null)
					{
						HomeSceneManager manager = GetComponentInParent<HomeSceneManager>();
						if (manager != null)
						{
							manager.missionHelper.UpdateCheckedMission(dto3, true);
						}
					}
					return true;
				}));

			// On failure the callback is never invoked, which leaves the caller's reward list
			// null.
			if (!success)
			{
				yield break;
			}

			callback?.InvokeSafe(rewards);
		}

		public IEnumerator TrainingRewardPopup(List<TrainingMultiEndListResponseData> rewards, bool IsMainTutorial)
		{
			if (rewards == null)
			{
				yield break;
			}

			bool onFinished = false;
			// The last argument is the negation of the tutorial flag. In the tutorial,
			// PlayRewardTutorial later calls ButtonActive(true) on this window.
			_trainingReward.OpenWindow(gameObject, rewards,
				() =>
				{
					if (_trainingTopDispaly.IsMainTutorial)
					{
						HideTutorial();
					}
					onFinished = true;
				},
				!IsMainTutorial
			);

			if (IsMainTutorial)
			{
				// The SHORT_DURATION wait comes before GetWindowSize is read and the tutorial
				// highlight is sized from it.
				yield return new WaitForSeconds(DalnomexCommonAnimation.SHORT_DURATION);
				PlayRewardTutorial(_trainingReward.GetWindowSize());
			}

			// Checks once per frame. The coroutine finishes only when the window's close callback
			// sets onFinished.
			while (!onFinished)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 親密度報酬のポップアップ表示
		/// </summary>
		/// <returns></returns>
		private IEnumerator IntimacyRewardPopup(List<UserCharacterIntimacyInfo> beforeIntimacyList, List<UserCharacterIntimacyInfo> afterIntimacyList)
		{
			// ポップアップ再生
			for (int i = 0; i < _targets.Count; i++)
			{
				// Both lists are indexed by position in _targets, so they must have been built
				// from the same _targets in the same order, as OnActiveUI does.
				UserCharacterIntimacyInfo before = beforeIntimacyList[i];
				UserCharacterIntimacyInfo after = afterIntimacyList[i];
				// Each character's popup is awaited before the next one opens, so windows appear
				// one at a time.
				yield return IntimacyRewardPopup(_targets[i], before.level, after.level);
			}
		}

		public IEnumerator IntimacyRewardPopup(string characterId, int beforeLv, int afterLv)
		{


			// An unchanged level opens nothing. For example, 3 before and 3 after skips the
			// window, while 3 before and 4 after opens it.
			if (beforeLv == afterLv)
			{
				yield break;
			}

			bool onFinished = false;
			_intimacyReward.OpenWindow(gameObject, characterId, beforeLv, afterLv,
				() =>
				{
					if (_trainingTopDispaly.IsMainTutorial)
					{
						HideTutorial();
					}
					onFinished = true;
				},
				!_trainingTopDispaly.IsMainTutorial
			);

			// As in TrainingRewardPopup, the tutorial highlight is sized from the opened window
			// after a short wait, and ButtonActive(true) lets the player close it.
			if (_trainingTopDispaly.IsMainTutorial)
			{
				yield return new WaitForSeconds(DalnomexCommonAnimation.SHORT_DURATION);
				PlayIntimacyTutorial(_intimacyReward.GetWindowSize());
			}

			while (!onFinished)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 続けてトレーニングするか確認するウィンドウを開く
		/// </summary>
		private void OpenRetryPopup()
		{
			// Passes the same frame list, so a retry restarts training on exactly the frames that
			// just finished.
			_retry.OpenWindow(gameObject, _parameter.FrameList, RetryOK, RetryCancel, true);
		}

		/// <summary>
		/// リトライ選択（YES）
		/// </summary>
		private void RetryOK()
		{
			StartCoroutine(RequestTrainingStart(_parameter.FrameList));
		}

		/// <summary>
		/// リトライ選択（NO）
		/// </summary>
		private void RetryCancel()
		{
			// 演出されないトレーニング対象キャラを待機状態に戻す
			foreach (string characterId in _targets)
			{
				// Each target is marked complete both in the character manager and in the shared
				// status list.
				TrainingCharacterManager.Instance.Complete(characterId);
				_parameter.StatusList.Complete(characterId);
			}

			// 選択可能人数を残しているならグリッド画面、そうでないならセレクト画面へ。
			if (_parameter.StatusList.CharacterExist)
			{
				_trainingTopDispaly.Change(TrainingDefine.TRAINING_UI_TYPE.TOP);
			}
			else
			{
				_trainingTopDispaly.Change(TrainingDefine.TRAINING_UI_TYPE.SELECT);
			}
		}

		/// <summary>
		/// トレーニングスタートAPI実行
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		private IEnumerator RequestTrainingStart(List<TrainingFrameInfo> list)
		{
			bool started = false;
			yield return StartCoroutine(RequestTrainingStart(list,
				success =>
				{
					if (success)
					{
						started = true;
					}
				}));

			// A failed start takes the same path as declining the retry.
			if (!started)
			{
				// A failed start puts the characters back to waiting, as a NO to the retry does.
				RetryCancel();
				yield break;
			}

			// The status is refreshed before the start screen is opened, once the start
			// request has succeeded.
			yield return _trainingTopDispaly.TrainingStatusUpdate(list);

			// Unlike the select screen's start path, this retry path loads no models or motions
			// before warming up.
			_trainingTopDispaly.WarmingUp(list, 0.3f);

			// The status list is handed on unchanged, with the same frames and the START type.
			TrainingActiveParameter parameter = new TrainingActiveParameter(list, _parameter.StatusList, TrainingDefine.TRAINING_UI_TYPE.START);
			_trainingTopDispaly.Change(parameter);
		}

		/// <summary>
		/// /training/multi-start処理部分
		/// _trainingTopDisplay依存は_ValidationAndConvertInfo内だけです
		/// </summary>
		/// <param name="request"></param>
		/// <param name="Onfinished"></param>
		/// <returns></returns>
		private IEnumerator RequestTrainingStart(List<TrainingFrameInfo> request, System.Action<bool> Onfinished)
		{
			// API実行
			yield return StartCoroutine(
				TrainingHelper.ExectuteMultiStartAPI(
					Onfinished,
					request,
					(dto, user) => _ValidationAndConvertInfo(dto, user)
				)
				);
		}

		/// <summary>
		/// トレーニングスタートapi[multi-start]のレスポンスの検証
		/// </summary>
		/// <param name="dto"></param>
		/// <param name="user"></param>
		/// <returns></returns>
		private bool _ValidationAndConvertInfo(TrainingMultiStartResponseDto dto, UserTrainingResponseDto user)
		{
			bool SUCCESS = true;

			if (dto == null || user == null)
			{
				return false;
			}
			// Only a response pair where both objects exist and dto.success is true counts as a
			// successful start.
			return dto.success == SUCCESS;
		}
		#region Tutorial

		/// <summary>
		/// リザルトトレーニング取得前処理
		/// </summary>
		/// <param name="windowSize"></param>
		private void PlayRewardTutorial(Vector2 windowSize)
		{
			TutorialInfoController controller = _trainingTopDispaly.GetTutorialController();

			// The speech, the highlight sized to the reward window and the re-enabled buttons are
			// all set up only after the controller has opened.
			controller.OpenController(() =>
			{
				controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.27"), -350, null,
					() => { controller.SetActiveHighlightOutsideCollider(true); });
				controller.OpenHighlight((int)windowSize.x, (int)windowSize.y, new Vector3(0f, 4f, 0f));
				_trainingReward.ButtonActive(true);
			});
		}

		/// <summary>
		/// リザルトループからニックネームでのお祝い
		/// ここでループが止まっているのを表現する
		/// </summary>
		/// <returns></returns>
		public IEnumerator PlayMiddleTutorial()
		{
			var controller = _trainingTopDispaly.GetTutorialController();
			bool isNext = false;
			controller.OpenController(() => { controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.28"), 0, null, () => { isNext = true; }); });
			// Yields every frame until the speech's completion callback sets isNext.
			while (!isNext)
			{
				yield return 0;
			}
		}

		/// <summary>
		/// リザルトでカード取得前処理
		/// </summary>
		/// <param name="windowSize"></param>
		private void PlayIntimacyTutorial(Vector2 windowSize)
		{
			TutorialInfoController controller = _trainingTopDispaly.GetTutorialController();

			// Same steps as PlayRewardTutorial, applied to the intimacy window.
			controller.OpenController(() =>
			{
				controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.29"), -350, null,
					() => { controller.SetActiveHighlightOutsideCollider(true); });
				controller.OpenHighlight((int)windowSize.x, (int)windowSize.y, new Vector3(0f, 4f, 0f));
				_intimacyReward.ButtonActive(true);
			});
		}

		/// <summary>
		/// チュートリアル終了
		/// </summary>
		private void EndTutorial()
		{
			TutorialInfoController c = _trainingTopDispaly.GetTutorialController();
			// The tutorial-end coroutine starts only after the controller has finished closing.
			c.CloseController(() =>
			{
				StartCoroutine(
					_trainingTopDispaly.TrainingTutorialEnd()
				);
			});
		}

		#endregion Tutorial

		#endregion Method
	}
}
