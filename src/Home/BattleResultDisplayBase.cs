/*
 * Runs the battle-result screen of the home display. On enable it clears pooled effects and builds
 * a win, lose or draw Spine animation. It then loads the result effects while it sets up the 3D
 * stage and character, and waits until both are done. On completion it hides the Spine, puts the
 * 3D camera image behind the screen and starts the subclass's ExecuteResult sequence. Subclasses
 * also pick the character and add their own enable and disable tasks, and the shared helpers here
 * play the clear animation, member growth, intimacy rewards and the level-up window. On disable it
 * tears all of this down, and a layer-keyed table lets other scenes start and stop repeating sound
 * effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;
using DG.Tweening;
using Network;
using Character;
using Game;
using Spine.Unity;

namespace Home {
	public class BattleResultDisplayBase : HomeDisplayBase {

		/// <summary>
		/// Screen height the Spine prefab is laid out for; CreateSpineAnimation divides the real
		/// screen height by it to get the scale.
		/// </summary>
		protected const float SPINE_BASE_HEIGHT = 1138;
		/// <summary>
		/// Angle in degrees around the up axis that Setup3D applies to the character; zero keeps
		/// its default facing.
		/// </summary>
		protected const float CHARACTER_ROTATION = 0.0f;

		/// <summary>
		/// 勝敗を示すスパインアニメーション
		/// </summary>
		protected static readonly string WIN_SPINE_PREFAB_PATH = "Prefabs/Spine/ingame_clear";   // 勝利
		protected static readonly string DRAW_SPINE_PREFAB_PATH = "Prefabs/Spine/ingame_draw";  // 引き分け
		protected static readonly string LOSE_SPINE_PREFAB_PATH = "Prefabs/Spine/ingame_lose";  // 敗北

		#region SE
		/// <summary>
		/// Layer numbers callers pass to PlayLoopSE and StopLoopSE; each layer holds at most one
		/// running loop.
		/// </summary>
		public const int FIGURE_SE_LAYER = 12;
		public const int GAUGE_SE_LAYER = 13;
		#endregion

		[SerializeField]
		protected Quest.QuestMemberResultContent memberResultContent;

		[SerializeField]
		protected IntimacyRewardWindow intimacyRewardWindow;

		/// <summary>
		/// Filled by Setup3D with the win or lose motion for the picked character, and played by
		/// ExcuteClearAnimation. It stays null when there is no character or the load fails.
		/// </summary>
		protected MotionDefine _characterMotion;

		/// <summary>
		/// Read at the very start of enable by CreateSpineAnimation and SetupBishamonEffect, so it
		/// must be set before the display is enabled. Any value other than WIN takes the non-win
		/// path for sound, motion and effects.
		/// </summary>
		public GameEnum.BattleEndType resultType { get; protected set; }

		protected SkeletonAnimation spine;

		/// <summary>
		/// AssetLoader components that Setup3D adds; each is destroyed in OnHomeDisableComplete.
		/// </summary>
		protected List<AssetLoader> loaders = new List<AssetLoader> ();
		/// <summary>
		/// CharacterManager slot of the result character, used for motion, voice, placement and for
		/// destroying the character on disable.
		/// </summary>
		protected int _charaIndex;
		protected string _charaId;
		protected string _voiceId;

		protected StageController stageModel;

		protected AudioClip _audioClip;

		private AssetLoader levelupEffectLoader;
		private AssetLoader winEffectLoader;

		/// <summary>
		/// Maps an SE layer to its looping coroutine. A key that is present means that layer is
		/// playing, so a second PlayLoopSE on it is ignored until StopLoopSE removes it.
		/// </summary>
		private Dictionary<int, Coroutine> playSEList = new Dictionary<int, Coroutine>( );

		/// <summary>
		/// Pooled effects are unloaded before new ones load. The Spine is created here so
		/// OnHomeEnableComplete can hide it. Effect loading starts before Setup3D so the two run at
		/// the same time, and the coroutine ends only when both have finished.
		/// </summary>
		sealed protected override IEnumerator OnHomeEnableStartCoroutine () {

			GameCameraController.Instance.StopAnimationClip ( true );

			// プールしているエフェクトのアンロード
			MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.UnloadAll ( );
			this.manager.backgroundController.SetTransparent ( false );

			OnHomeEnableStartTask ( );

			this.spine = this.CreateSpineAnimation ( );

			// Set by SetupBishamonEffect's callback once every effect it needs has finished
			// loading.
			bool loadBishamonComplete = false;
			SetupBishamonEffect ( () => loadBishamonComplete = true );

			yield return StartCoroutine ( Setup3D ( ) );

			yield return new WaitUntil ( ( ) => loadBishamonComplete );

		}

		/// <summary>
		/// Runs after the enable coroutine, so the Spine, the 3D character and the effects are
		/// ready.
		/// </summary>
		sealed protected override void OnHomeEnableComplete () {

			// spineの非表示
			this.spine.gameObject.SetActive ( false );

			// BackGroundControllerに3Dカメラをセットして、背景を３Dカメラの見た目にする
			this.manager.backgroundController.Change3DTexture ( );

			//シーンに応じた処理実行
			StartCoroutine ( this.ExecuteResult ( ) );

			// 「楽曲」「実績」の獲得状況、どちらかのチェックだけが割り当てられている可能性がある
			// 達成報酬の獲得した時点で呼び出してもよいのだが、このタイミングを超えて後から通知を出すと、どうしても行動タイミングが分かりづらくなるので、一括でやる
			this.missionHelper.ShowCompleteNotification ( );

			// 勝利以外の場合は、この時点で敗北のサウンドを鳴らす
			if ( this.resultType != GameEnum.BattleEndType.WIN ) {
				SoundManager.PlaySE ( DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.BATTLE_LOSE );
			}

		}

		/// <summary>
		/// Stops all playing cached effects and finishes in the same frame.
		/// </summary>
		protected override IEnumerator OnHomeDisableStartCoroutine () {
			MonoBehaviourExtendSingleton<CachingEffector>.Instance.StopAll ( );
			yield break;
		}

		/// <summary>
		/// Reverses the enable work: loaders, Spine, stage and character are destroyed, the result
		/// effects are unloaded and the battle resume data is cleared, and then the subclass hook
		/// runs.
		/// </summary>
		sealed protected override void OnHomeDisableComplete () {
			GameCameraController.Instance.StopAnimationClip ( true );

			//各変数初期化
			this._characterMotion = null;

			//AssetLoaderコンポーネント削除
			for ( int i = 0; i < this.loaders.Count; i++ ) {
				Destroy ( this.loaders [ i ] );
			}
			if ( this.spine != null ) {
				Destroy ( this.spine.gameObject );
			}
			if ( this.stageModel != null ) {
				Destroy ( this.stageModel.gameObject );
			}
			if ( levelupEffectLoader != null ) {
				Destroy ( levelupEffectLoader );
			}
			if ( winEffectLoader != null ) {
				Destroy ( winEffectLoader );
			}

			this.SetAutoLevelLight ( false );

			MonoBehaviourExtendSingleton<CharacterManager>.Instance.DestroyCharacter ( _charaIndex );

			//3D削除
			BattleObjectExporter.RequestDestroy ( );

			// 報酬表示に関連するエフェクトの解放
			MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.Unload ( DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_REWARD );
			MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.Unload ( DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_WIN_EFFECT );
			MonoBehaviourExtendSingleton<CachingAssetBundleEffector>.Instance.Unload ( DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_LVUP );
			DalnomexDataManager.ClearBattleResumeData ( );

			OnHomeDisableCompleteTask ( );

		}

		/// <summary>
		/// Each result scene overrides this with its own sequence; the default finishes at once.
		/// </summary>
		virtual protected IEnumerator ExecuteResult () {
			yield break;
		}

		/// <summary>
		/// Fades the member panel to full alpha over 0.4 s, waits 0.5 s and runs the growth
		/// display. It then opens one intimacy window per tuple, in list order, waiting for each
		/// close plus 0.4 s; a null or empty list skips the windows. Finally it waits for the
		/// execute button.
		/// </summary>
		virtual protected IEnumerator ExecuteMemberResult ( List<BattleEndMemberInfo> members, List<Tuple<string, int, int>> intimacyRewardList ) {

			this.memberResultContent.panel.enabled = true;
			yield return DOTween.To ( ( ) => {
				return this.memberResultContent.panel.alpha;
			}, ( a ) => {
					this.memberResultContent.panel.alpha = a;
				}, 1.0f, 0.4f ).WaitForCompletion ( );

			yield return new WaitForSeconds ( 0.5f );

			yield return this.memberResultContent.ExecuteMemberGrowth ( members );

			if ( intimacyRewardList != null && intimacyRewardList.Count > 0 ) {
				foreach ( var intimacySet in intimacyRewardList ) {
					var complete = false;
					this.intimacyRewardWindow.OpenWindow ( this.gameObject, intimacySet.Item1, intimacySet.Item2, intimacySet.Item3, ( ) => complete = true, true );

					yield return new WaitUntil ( ( ) => complete );
					yield return new WaitForSeconds ( 0.4f );
				}
			}

			bool memberResultEnd = false;
			this.memberResultContent.SetExecuteButtonAction ( ( ) => {
				memberResultEnd = true;
			} );

			yield return new WaitUntil ( ( ) => memberResultEnd );
			// Clearing the action keeps later button presses from reaching this finished
			// coroutine.
			this.memberResultContent.SetExecuteButtonAction ( null );
		}

		virtual protected void OnHomeEnableStartTask () { }

		virtual protected void OnHomeDisableCompleteTask () { }

		/// <summary>
		/// Plays the result motion only when a character was picked, and the voice only when both
		/// the model and the clip exist. It then waits 3 s and shows the Spine. On WIN it waits
		/// another 1.8 s and plays the win effect.
		/// </summary>
		protected IEnumerator ExcuteClearAnimation ( Action onComplete ) {

			if ( !string.IsNullOrEmpty(_charaId) ) {
				MonoBehaviourExtendSingleton<Game3DManager>.Instance.PlayMotionDefine ( _characterMotion, _charaIndex );
			}

			CharacterModelController characterModel = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel ( _charaIndex );
			if ( characterModel != null && _audioClip != null ) {
				characterModel.PlayTalk ( _audioClip );
			}

			yield return new WaitForSeconds ( 3 );

			//スパインに切り替え
			this.spine.gameObject.SetActive ( true );
			// onComplete runs each time the Spine state raises an event, so the caller continues
			// on events authored in the animation, not on a timer.
			this.spine.state.Event += ( state, trackIndex, e ) => {
				onComplete.Invoke ( );
			};


			// 勝利
			if ( this.resultType == GameEnum.BattleEndType.WIN ) {

				yield return new WaitForSeconds ( 1.8f );

				// エフェクト
				CachingEffect.PlayArgs effectArgs = new CachingEffect.PlayArgs ( this.transform, new Vector3 ( 0, ScreenManager.ScreenHalfSize.y * 1.07f, 0f ) , Vector3.zero, Vector3.one, EffectDefine.ScaleMode.IGNORE_PARENT_SCALE );
				MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play ( DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_WIN_EFFECT, effectArgs );
			}
		}


		/// <summary>
		/// Item1 is the user character (id and ear and tail flags), Item2 the model data list and
		/// Item3 the voice id. The default returns all nulls, which Setup3D treats as no character.
		/// </summary>
		virtual protected Tuple<UserCharacterInfo, List<string>, string> RandomPickPlayerCharacter () {
			return new Tuple<UserCharacterInfo, List<string>, string> ( null, null, null );
		}

		/// <summary>
		/// Prepares the stage, resets the camera, then loads the motion, voice clip and model
		/// together and waits for all of them before it places the character.
		/// </summary>
		protected IEnumerator Setup3D () {
			// 次に使用可能な３Ｄモデルの空きスロット番号を取得する
			this._charaIndex = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetFreeModelIndex ( );

			Tuple<UserCharacterInfo, List<string>, string> modelData = this.RandomPickPlayerCharacter ( );
			this._charaId = null;
			this._audioClip = null;
			if ( modelData.Item1 != null ) {
				this._charaId = modelData.Item1.characterId;
			}

			this._voiceId = modelData.Item3;

			// The stage is taken from the exporter, made active and handed back with Release. The
			// reference is kept for UpdateLightMap below and for destruction on disable.
			this.stageModel =BattleObjectExporter.Instance.StageExporter.Pick ( 0 );
			if ( !this.stageModel.gameObject.activeInHierarchy) {
				this.stageModel.gameObject.SetActive ( true );
			}
			BattleObjectExporter.Instance.StageExporter.Release ( this.stageModel );

			yield return null;

			//背景モデルオブジェクトをの破棄
			BattleObjectExporter.Instance.ModelExporter.Destroy ( );
			BattleObjectExporter.Instance.StageExporter.Destroy ( );
			// キャラクター表示用にカメラのパラメータを初期化しておく
			GameCameraController.Instance.ResetFOV ( );
			GameCameraController.Instance.SetCharacterRenderingMode ( GameCameraController.RenderingType.OPAQUE );
			GameCameraController.Instance.basePosition = Vector3.zero;
			GameCameraController.Instance.baseRotation = Quaternion.identity;
			// With no character the camera is moved back to (0, 0.8, 5.3) instead of sitting at
			// the origin.
			if ( string.IsNullOrEmpty ( this._charaId ) ) {
				GameCameraController.Instance.basePosition = new Vector3(0.0f, 0.8f, 5.3f);
			}
			// 必要なアセットのロード
			AssetLoader charaMotionLoader = this.gameObject.AddComponent<AssetLoader> ( );
			this.loaders.Add ( charaMotionLoader );
			AssetLoader audioClipLoader = this.gameObject.AddComponent<AssetLoader> ( );
			this.loaders.Add ( audioClipLoader );

			bool isMotionReady = false;
			bool isClipReady = false;


			// Without a character both loads are skipped, and the flags are set so the wait below
			// does not block.
			if (string.IsNullOrEmpty( this._charaId ) ) {
				isMotionReady = true;
				isClipReady = true;
			} else {
				charaMotionLoader.LoadMainAsset<MotionDefine> ( this.GetCharacterMotion ( this._charaId ), ( isSuccess, mainAsset ) => {
					// The flag is set before the success check, so a failed load still releases
					// the wait; the motion then stays null.
					isMotionReady = true;

					// アセットの取得に失敗した場合は処理を終了
					if ( isSuccess == false ) {
						return;
					}

					this._characterMotion = mainAsset;

				} );

				audioClipLoader.LoadMainAsset<AudioClip> ( DalnomexResourceDefine.Voice.GetAssetName ( this._voiceId ), ( isSuccess, clip ) => {
					isClipReady = true;

					// アセットの取得に失敗した場合は処理を終了
					if ( isSuccess == false ) {
						return;
					}

					this._audioClip = clip;
				} );
			}

			bool isModelReady = false;
			this._charaIndex = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetFreeModelIndex ( );

			CharacterModelController cmc = null;

			// リザルト演出に参加しているキャラがいなかったら、処理しない
			if ( modelData.Item2 == null ) {
				isModelReady = true;
			}
			else {
				cmc = MonoBehaviourExtendSingleton<CharacterManager>.Instance.UpdateModel ( this._charaIndex, modelData.Item2, ( bool isSuccess ) => {
					isModelReady = true;
				}, new global::Character.CharacterModelData ( MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterDefine ( ).GetCharacterDataByID ( this._charaId ) ) );
			}

			// 必要なデータが全部読み込んだかどうかのチェック処理
			yield return new WaitUntil ( ( ) => isMotionReady && isModelReady && isClipReady );

			// cmc exists only when a model list was given, and then the ear and tail flags come
			// from Item1.
			if ( cmc != null ) {
				cmc.hideAnimalEar  = modelData.Item1.IsHideEar ( );
				cmc.hideAnimalTail = modelData.Item1.IsHideTail ( );
			}

			// The character is placed at the origin, turned by CHARACTER_ROTATION and made the
			// only active character.
			if ( string.IsNullOrEmpty ( _charaId ) == false ) {
				TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterPosition ( this._charaIndex, new Vector3 ( 0, 0f, 0 ) );
				TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterRotation ( this._charaIndex, Quaternion.AngleAxis ( CHARACTER_ROTATION, Vector3.up ) );
				TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterActiveList ( new int[] { this._charaIndex } );
			}

			if ( stageModel != null ) {
				this.stageModel.UpdateLightMap ( );
			}

			// 新規生成モデルの描画を切り替える都合上、ここで1フレーム待つ
			yield return null;
		}

		/// <summary>
		/// Only WIN gets the win motion; LOSE and DRAW both load the lose motion.
		/// </summary>
		private string GetCharacterMotion ( string characterId ) {
			if ( this.resultType == GameEnum.BattleEndType.WIN ) {
				return DalnomexResourceDefine.Motion.GetBattleWin ( characterId );
			}
			return DalnomexResourceDefine.Motion.GetBattleLose ( characterId );
		}


		/// <summary>
		/// WIN and LOSE are checked explicitly, and every other result type falls through to the
		/// draw prefab.
		/// </summary>
		protected SkeletonAnimation CreateSpineAnimation () {

			SkeletonAnimation spine = null;
			// 勝敗ごとに生成するアニメーションを出し分ける
			if ( this.resultType == GameEnum.BattleEndType.WIN ) {
				spine = GameObject.Instantiate ( Resources.Load<SkeletonAnimation> ( WIN_SPINE_PREFAB_PATH ) );
			} else if ( this.resultType == GameEnum.BattleEndType.LOSE ) {
				spine = GameObject.Instantiate ( Resources.Load<SkeletonAnimation> ( LOSE_SPINE_PREFAB_PATH ) );
			} else {
				spine = GameObject.Instantiate ( Resources.Load<SkeletonAnimation> ( DRAW_SPINE_PREFAB_PATH ) );
			}

			spine.GetComponent<UIUnityRenderer>().depth = 34;

			AddChildWithLocalTransform ( spine.gameObject );
			// Example: a screen height of 2276 gives a scale of 2276 / 1138 = 2, and a height of
			// 1138 gives 1. z stays 1.
			float scale = ScreenManager.ScreenSize.y / SPINE_BASE_HEIGHT;
			spine.transform.localScale = new Vector3 ( scale, scale, 1f );

			return spine;
		}

		/// <summary>
		/// The window compares the before and after level, and shows the stamina and follow counts
		/// against the user's current max life count and follow limit. OK closes the window and
		/// then runs the callback.
		/// </summary>
		protected void CreateUserLevelUpWindow ( BattleEndUserInfo user, int beforeStamina, int beforeFollow, System.Action callback ) {
			Quest.QuestUserLevelupWindow window = Quest.QuestUserLevelupWindow.Create ( this.gameObject, user.before.level, user.after.level, beforeStamina, DalnomexDataManager.GetUser().maxLifeCount, beforeFollow, DalnomexDataManager.GetUser().followLimit );
			window.AddButton<Quest.QuestUserLevelupWindow> ( DalnomexCommonWindowBase.ButtonType.SINGLE_OK, ( ) => {
				window.Close ( );
				callback.Invoke ( );
			} );
			window.Open ( );
		}


		/// <summary>
		/// Loads the win effect only on WIN and the level-up effect always, preparing each loaded
		/// asset in CachingEffector with a count of 1. Existing loaders are reused. onComplete
		/// fires from whichever load finishes last, once both flags are true.
		/// </summary>
		private void SetupBishamonEffect ( Action onComplete ) {
			// 勝利以外の場合は、勝利エフェクトの読み込みは行わないので完了フラグをtrueにしておく
			bool loadWinEffect = ( this.resultType == GameEnum.BattleEndType.WIN ) ? false : true;
			bool loadLvUpEffect = false;

			// 勝利時に表示するエフェクト
			if ( this.resultType == GameEnum.BattleEndType.WIN ) {
				if ( this.winEffectLoader == null ) {
					this.winEffectLoader = this.AddComponent<AssetLoader> ( );
				}
				this.winEffectLoader.LoadMainAsset<GameObject> ( DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_WIN_EFFECT, ( isSuccess, asset ) => {
					// A missing asset still sets the flag below, so a failed load does not stall
					// the enable coroutine.
					if ( asset != null ) {
						MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare ( DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_WIN_EFFECT, asset, 1 );
					}

					loadWinEffect = true;
					if ( onComplete != null ) {
						if ( loadWinEffect && loadLvUpEffect ) {
							onComplete ( );
						}
					}
				} );
			}
			if ( this.levelupEffectLoader == null ) {
				this.levelupEffectLoader = this.AddComponent<AssetLoader> ( );
			}
			this.levelupEffectLoader.LoadMainAsset<GameObject> ( DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_LVUP, ( isSuccess, asset ) => {
				if ( asset != null ) {
					MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare ( DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_LVUP, asset, 1 );
				}

				loadLvUpEffect = true;
				if ( onComplete != null ) {
					if ( loadWinEffect && loadLvUpEffect ) {
						onComplete ( );
					}
				}
			} );
		}


		#region 他のシーンから参照されているAPI

		//==================================
		// 	SE再生
		//==================================

		//同じレイヤの音声が再生していれば、上書きせずreturnして、SE再生を中断する


		/// <summary>
		/// SE再生
		/// </summary>
		public void PlayLoopSE ( string name, int layer ) {
			// A loop already running on this layer wins; the new request is dropped.
			if ( this.playSEList.ContainsKey ( layer ) ) {
				return;
			}
			this.playSEList.Add ( layer, StartCoroutine ( this._PlayLoopSE ( name, layer ) ) );
		}

		/// <summary>
		/// Replays the SE every 0.1 s and never ends by itself; only StopLoopSE stops it.
		/// </summary>
		private IEnumerator _PlayLoopSE ( string name, int layer ) {
			while ( true ) {
				SoundManager.PlaySE ( DalnomexResourceDefine.SE.Common.GROUP_NAME, name, layer );
				yield return new WaitForSeconds ( 0.1f );
			}
		}

		/// <summary>
		/// レイヤ内のSEを停止
		/// </summary>
		/// <param name="layer">Layer.</param>
		public void StopLoopSE ( int layer ) {
			// A layer with no running loop is ignored.
			if ( this.playSEList.ContainsKey ( layer ) ) {
				StopCoroutine ( this.playSEList [ layer ] );
				this.playSEList.Remove ( layer );
			}
		}

		#endregion
	}
}
