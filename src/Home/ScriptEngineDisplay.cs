/*
 * Runs a scripted story as a home display. When enabled, it clears the stage, shows the loading
 * screen and works out the script text. That text comes either straight from the
 * ScriptDisplayParameter or from a server story-start request chosen by story type, and is then
 * handed to the DalnomexStoryManager singleton. When playback ends, the manager calls
 * _OnScriptEnd, which marks missions as checked, invokes the caller's callbacks and sends view and
 * skip action logs. Fields filled by _StoryStart are read both when playback starts and when it
 * ends. On disable, the display asks for the player to be destroyed and detaches its end handler.
 */
using UnityEngine;
using TalsaRa;

using System;
using System.Collections;

using Loading;
using Dalnomex.Api;
using Network;

namespace Home
{
	/// <summary>
	/// スクリプトエンジン再生画面用Display
	/// </summary>
	public class ScriptEngineDisplay : HomeDisplayBase
	{
		private Action<bool> _scriptCallback = null;
		private Action<bool, RewardDto> _scriptCallbackWithRewards = null; 
		private string _scriptText;
		private GameEnum.StoryType _storyType;
		private string _storyDataId;
		/// <summary>
		/// Seeded from the parameter, then replaced by the mission result of the main, character,
		/// card or event request; tower and karaoke requests leave it as given.
		/// </summary>
		private MissionCheckResponseDto missionCheck;
		/// <summary>
		/// Starts true and is set false only by _OnScriptLoadError; it is passed to both end
		/// callbacks.
		/// </summary>
		private bool _isSuccess = true;
		/// <summary>
		/// Reset at the start of _StoryStart, then taken from the parameter, and replaced only when
		/// a character story response carries first-time rewards.
		/// </summary>
		private RewardDto _rewards;
		/// <summary>
		/// Read by _LoadEndAction to decide whether the VR/gyro device warning may be shown.
		/// </summary>
		private bool _isVRStory = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ScriptEngineDisplay()
		{
		}

		/// <summary>
		/// 開始時処理
		/// </summary>
		public override void OnStart()
		{
			// 最初はディスプレイを非表示とします
			SetActive(false);

			// 自分の状態を登録します
			RegisterScene(HomeSceneManager.DisplayState.STORY_VIEW);
		}

		/// <summary>
		/// 有効にするコルーチンを実行したい場合は、ここに
		/// </summary>
		/// <returns>コルーチン処理</returns>
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			// ステージを非表示にします
			_StageClear();

			//! ロード画面表示
			SceneLoadingManager.Show();

			// Waits for the script text to be resolved, possibly over the network, before the
			// enable coroutine finishes.
			yield return StartCoroutine(_StoryStart());
		}

		/// <summary>
		/// Display有効時の完了コール
		/// </summary>
		protected override void OnHomeEnableComplete()
		{
			// BGM停止
			SoundManager.StopBGM();

			// The end handler is attached before Play so the end of this script reaches
			// _OnScriptEnd; _LoadEndAction is passed to Play and hides the loading screen shown at
			// enable start.
			MonoBehaviourSingleton<DalnomexStoryManager>.Instance.OnScriptEnd = _OnScriptEnd;
			MonoBehaviourSingleton<DalnomexStoryManager>.Instance.Play(_scriptText, _LoadEndAction);
		}

		/// <summary>
		/// Display無効時の完了コール
		/// </summary>
		protected override void OnHomeDisableComplete()
		{
			// 直後にプレーヤーの破棄依頼をだす（※スクリプトシーンの上に載せられてている場合は、エラーとなるため）
			MonoBehaviourSingleton<DalnomexStoryManager>.Instance.RequestDestroy();
			// Detaching the handler keeps a later playback by the shared manager from calling back
			// into this display.
			MonoBehaviourSingleton<DalnomexStoryManager>.Instance.OnScriptEnd = null;
			_StageRestore();
		}

		private void _OnScriptEnd(StoryEndParam endParam)
		{
			if (missionCheck != null)
			{
				// Only runs when a mission result was supplied or received for this story.
				manager.missionHelper.UpdateCheckedMission(missionCheck, true);

			}

			// コールバックがあれば呼び出し
			if (null != _scriptCallback)
			{
				// Both callbacks are invoked when both were set, each with the same success flag.
				_scriptCallback(_isSuccess);
			}

			if (null != _scriptCallbackWithRewards)
			{
				_scriptCallbackWithRewards(_isSuccess, _rewards);
			}

			// Clearing them means a second end notification invokes no callback.
			_scriptCallback = null;
			_scriptCallbackWithRewards = null;

			// ストーリー閲覧ログ送信
			_AddVRViewLog(endParam.VrMode);

			// シナリオスキップログ送信
			_AddSkipScenarioLog(endParam);
		}

		private void _AddVRViewLog(GameCameraController.VRMode vrMode)
		{
			// Non-VR playback sends no view log.
			if (vrMode == GameCameraController.VRMode.NONE) {
				return;
			}

			// Stays "home" for story types the switch below does not list, such as EVENT.
			string location = "home";
			ScriptDisplayParameter param = Parameter.parameter as ScriptDisplayParameter;

			// Without the display parameter no location can be chosen, so no log is sent.
			if (param == null) {
				return;
			}

			switch(param.Type) {
			case GameEnum.StoryType.CARD:
				location = "card";
				break;
			case GameEnum.StoryType.CHARACTER:
				location = "character";
				break;
			case GameEnum.StoryType.VR_KARAOKE:
				location = "karaoke";
				break;
			case GameEnum.StoryType.MAIN:
			case GameEnum.StoryType.TOWER:
			case GameEnum.StoryType.OTHER:
				location = "other";
				break;
			}

			// FULL maps to "vr"; any other non-NONE mode is logged as "gyro".
			string operation = vrMode == GameCameraController.VRMode.FULL ? "vr" : "gyro";
			// A null story id is logged as an empty string.
			string id = _storyDataId != null ? _storyDataId : string.Empty;

			StartCoroutine(MonoBehaviourExtendSingleton<PlatformConnectionManager>.Instance.AddActionLog(ActionLogUtils.CreateViewVRLog(location, operation, id), false, null));
		}

		private void _AddSkipScenarioLog(StoryEndParam endParam)
		{
			string id = _storyDataId != null ? _storyDataId : string.Empty;
			// Sent after every playback end, carrying whether the scenario was skipped.
			StartCoroutine(MonoBehaviourExtendSingleton<PlatformConnectionManager>.Instance.AddActionLog(ActionLogUtils.CreateSkipScenarioLog(id, endParam.Skipped), false, null));
		}

		/// <summary>
		/// Used when no ScriptDisplayParameter was given: it drops the end handler and both
		/// callbacks, empties the text and marks the run as failed.
		/// </summary>
		private void _OnScriptLoadError()
		{
			Debug.LogError("ScriptData not found.");
			MonoBehaviourSingleton<DalnomexStoryManager>.Instance.OnScriptEnd = null;
			_scriptCallback = null;
			_scriptCallbackWithRewards = null;
			_scriptText = string.Empty;
			_isSuccess = false;
		}

		private void _StageClear()
		{
			SetAutoLevelLight(false);
			// Removes the home character models so they do not show behind the story.
			manager.DestroyCharacterModels();
		}

		private void _StageRestore()
		{
		}

		private IEnumerator _StoryStart()
		{
			// Cleared first so rewards from a previous story are not reported for this one.
			_rewards = null;
			var param = Parameter.parameter as ScriptDisplayParameter;
			if (param == null)
			{
				_OnScriptLoadError();
				yield break;
			}

			_storyType = param.Type;
			// A null script text becomes empty, so later checks and Play never receive null.
			_scriptText = param.ScriptText != null ? param.ScriptText : string.Empty;
			_scriptCallback = param.OnScriptEnd;
			_scriptCallbackWithRewards = param.OnScriptEndWithRewards;
			_storyDataId = param.StoryDataId;
			missionCheck = param.missionCheckData;
			_isVRStory = param.IsVR;
			_rewards = param.rewards;

			// An OTHER story with inline text plays that text without a request; an OTHER story
			// with empty text falls through the switch, which has no OTHER case, and plays the
			// empty text.
			if (_storyType == GameEnum.StoryType.OTHER && !string.IsNullOrEmpty(_scriptText))
			{
				yield break;
			}

			// Each request overwrites _scriptText only on success, so on failure the parameter's
			// text, usually empty, is kept; only the character request leaves the screen on
			// failure.
			switch (param.Type)
			{
				case GameEnum.StoryType.MAIN:
				{
					yield return StartCoroutine(_RequestStartMainStory(param.StageId));
					break;
				}
				case GameEnum.StoryType.CHARACTER:
				{
					yield return StartCoroutine(_RequestStartCharacterStory(param.StoryDataId, param.CharacterId));
					break;
				}
				case GameEnum.StoryType.CARD:
				{
					yield return StartCoroutine(_RequestStartCardStory(param.StoryDataId));
					break;
				}
				case GameEnum.StoryType.EVENT:
				{
					yield return StartCoroutine(_RequestStartEventStory(param.StageId));
					break;
				}
				case GameEnum.StoryType.TOWER:
				{
					yield return StartCoroutine(_RequestStartTowerStory(param.StoryDataId));
					break;
				}
				case GameEnum.StoryType.VR_KARAOKE:
				{
					yield return StartCoroutine(_RequestStartVRKaraoke(param.VRKaraokeId));
					break;
				}
			}
		}

		private IEnumerator _RequestStartMainStory(string stageId)
		{
			string scriptText = null;
			// The callback's return value reports whether the response is usable: a null DTO or
			// empty content returns false. The text captured here is copied into the field only
			// when the connection succeeds.
			var connection = new StoryStartMainConnection(stageId, (dto, mission) =>
			{
				if (dto == null)
				{
					return false;
				}

				if (string.IsNullOrEmpty(dto.content))
				{
					return false;
				}

				scriptText = dto.content;
				// ミッションチェックの処理
				missionCheck = mission;
				return true;
			});

			yield return connection;

			if (connection.IsSuccess)
			{
				_scriptText = scriptText;
			}
		}

		private IEnumerator _RequestStartCharacterStory(string storyId, string characterId)
		{
			string scriptText = null;

			// キャラ詳細情報でNewの場合は、シナリオ最終でNEWフラグを折るAPIを叩くので
			// キャラ詳細シナリオのときは、クライアント側でしか持っていないマークをふぶくなくてはならないため、マークフッたことにしておく（APIにも送らない）
			var cinfo = DalnomexDataManager.GetUser().GetUserCharacter(characterId);
			if (cinfo != null && !cinfo.isNew)
			{
				characterId = null;
			}

			var connection = new StoryStartCharacterConnection(storyId, characterId, (StoryStartCharacterResponseDto story, CharacterMarkResponseDto mark, MissionCheckResponseDto mission) =>
			{
				if (story == null || string.IsNullOrEmpty(story.content) || (!string.IsNullOrEmpty(characterId) && mark == null))
				{
					return false;
				}

				scriptText = story.content;
				// Rewards are replaced only when the response has some; otherwise the parameter's
				// rewards stay.
				if (story.first_time_rewards != null && RewardHelper.HasRewards(story.first_time_rewards))
				{
					_rewards = story.first_time_rewards;
				}
				// ミッションチェックの処理
				missionCheck = mission;
				return true;
			});

			yield return connection;

			if (!connection.IsSuccess)
			{
				// A failed character request returns to the title scene instead of playing an
				// empty script.
				DalnomexErrorUtility.ReturnToTitleScene(null);
				yield break;
			}

			_scriptText = scriptText;
		}

		private IEnumerator _RequestStartCardStory(string storyId)
		{
			string scriptText = null;
			// Unlike the other requests, empty content is accepted here; only a null DTO is
			// rejected.
			var connection = new StoryStartCardConnection(storyId, (dto, mission) =>
			{
				if (dto == null)
				{
					return false;
				}

				scriptText = dto.content;

				// ミッションチェックの処理
				missionCheck = mission;
				return true;
			});

			yield return connection;

			if (connection.IsSuccess)
			{
				_scriptText = scriptText;
			}
		}

		private IEnumerator _RequestStartEventStory(string stageId)
		{
			string scriptText = null;
			var connection = new StoryStartEventConnection(stageId, (dto, mission) =>
			{
				if (dto == null)
				{
					return false;
				}

				// ミッションチェックの処理
				missionCheck = mission;

				if (string.IsNullOrEmpty(dto.content))
				{
					return false;
				}

				scriptText = dto.content;

				return true;
			});

			yield return connection;

			if (connection.IsSuccess)
			{
				_scriptText = scriptText;
			}
		}

		private IEnumerator _RequestStartTowerStory(string towerStoryId)
		{
			string scriptText = null;
			// Tower responses carry no mission result, so missionCheck stays as the parameter gave
			// it.
			var connection = new StoryStartTowerConnection(towerStoryId,
				(dto) => 
				{
					if (dto == null)
					{
						return false;
					}

					if (string.IsNullOrEmpty(dto.content))
					{
						return false;
					}

					scriptText = dto.content;
				return true;
				});

			yield return connection;

			if (connection.IsSuccess)
			{
				_scriptText = scriptText;
			}
		}

		private IEnumerator _RequestStartVRKaraoke(string vrKaraokeId)
		{
			string scriptText = null;
			// Like the tower request, this has no mission result and rejects a null DTO or empty
			// content.
			var connection = new VRKaraokeStartConnection(vrKaraokeId,
				(dto) =>
				{
					if (dto == null)
					{
						return false;
					}

					if (string.IsNullOrEmpty(dto.content))
					{
						return false;
					}

					scriptText = dto.content;
					return true;
				});

			yield return connection;

			if (connection.IsSuccess)
			{
				_scriptText = scriptText;
			}
		}

		private IEnumerator _LoadEndAction()
		{
			// The loading screen is hidden for every story; the steps below apply only to VR
			// stories.
			SceneLoadingManager.Hide();

			if (!_isVRStory)
			{
				yield break;
			}

			// VR/ジャイロブラックリスト
			if (GyroManager.IsBlackListDevice)
			{
				var w = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
				w.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
					.SetTitle(Localize.Get("tutorial.window.vr.warning.title"))
					.SetMessage(Localize.Get("tutorial.window.vr.warning.message"))
					.Open();
				// Unity's overloaded null comparison makes the destroyed window compare equal to
				// null, so this waits until the warning window is closed.
				yield return new WaitUntil(() => w == null);
			}
			yield break;
		}
	}

	/// <summary>
	/// スクリプトエンジンディスプレイ遷移用パラメータ
	/// </summary>
	public class ScriptDisplayParameter : TalsaRa.IDisplayChangeParameter
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ScriptDisplayParameter()
		{
			// Defaults to OTHER, so a parameter with only ScriptText set plays that text directly
			// without a server request.
			this.Type = GameEnum.StoryType.OTHER;
		}

		/// <summary>
		/// ストーリー種別
		/// </summary>
		public GameEnum.StoryType Type { get; set; }

		/// <summary>
		/// シナリオテキスト
		/// </summary>
		public string ScriptText { get; set; }

		/// <summary>
		/// ストーリーデータID
		/// </summary>
		public string StoryDataId { get; set; }

		/// <summary>
		/// 終了時コールバック
		/// </summary>
		public Action<bool> OnScriptEnd { get; set; }

		/// <summary>
		/// 報酬付き終了時コールバック
		/// </summary>
		public Action<bool, RewardDto> OnScriptEndWithRewards { get; set; }

		/// <summary>
		/// エリアID
		/// </summary>
		public string AreaId { get; set; }

		/// <summary>
		/// ステージID
		/// </summary>
		public string StageId { get; set; }

		/// <summary>
		/// キャラクターID
		/// </summary>
		public string CharacterId { get; set; }

		/// <summary>
		/// ミッションチェック
		/// </summary>
		public MissionCheckResponseDto missionCheckData { get; set; }

		/// <summary>
		/// VRカラオケシナリオのid
		/// </summary>
		public string VRKaraokeId { get; set; }

		/// <summary>
		/// VRストーリーか
		/// </summary>
		public bool IsVR { get; set; }

		/// <summary>
		/// 報酬情報
		/// </summary>
		public RewardDto rewards { get; set; }
		
	}
}
