/*
 * Runs one wave of a turn-based battle: `Initialize` loads the wave's models, textures and motions
 * and wires each player's command callback to `OnCommandSelected`, and `StartWaveBattle` then
 * drives the whole wave from the `_StartWaveBattle` coroutine. That coroutine plays the wave
 * intro, places the characters, runs the start-of-battle passive and leader skill phases, then
 * loops one turn at a time. Each turn, `PrepareTurn` advances attack gauges and builds
 * `_simulationActionOrder`, whose head is the acting character. The loop then waits on
 * `_isSelecting` until a player's command has run through `_ExecuteActiveSkill`. After the turn it
 * finalizes effects, steps big boss modes, advances the turn seed and saves. `_phaseHolder` is
 * shared so that later steps wait for result phases registered earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using DG.Tweening.Core;
using Game.Log;
using UnityEngine;

namespace Game
{
	public class BattleWave : MonoBehaviourExtend
	{
		/// <summary>
		/// Reads through `_battleInfo`, which is only assigned in `_Initialize`, so this and
		/// `waveInfo` need `Initialize` to have run first.
		/// </summary>
		private BattleExecuteInfo executeInfo
		{
			get { return _battleInfo.executeInfo; }
		}

		private BattleCurrentWaveInfo waveInfo
		{
			get { return _battleInfo.executeInfo.waveInfo; }
		}

		/// <summary>
		/// Invoked once, on the first turn of the loop. Its argument is true when the wave intro
		/// played or the end-of-wave branch ran before that first turn.
		/// </summary>
		public System.Action<bool> onFirstTurn { get; set; }

		/// <summary>
		/// The handler receives a completion callback. `_OnTurnEnd` blocks the turn loop until that
		/// callback is called, so a handler that never calls it stalls the wave.
		/// </summary>
		public System.Action<System.Action<bool>> onTurnEnd { get; set; }

		private GameEnum.BattleType battleType
		{
			get { return _battleInfo.fixedInfo.situation.battleType; }
		}

		public BattleAutoUserTargeting AutoTargeting
		{
			get { return _autoTargeting; }
		}

		private bool hasNextTurn
		{
			get { return BattleManager.Instance.hasNextTurn; }
		}

		private bool isAutoMode
		{
			get { return BattleManager.Instance.isAuto; }
		}

		private bool isArena
		{
			get { return BattleManager.Instance.isArena; }
		}

		public bool skipAnimations
		{
			// In a big boss wave the choice depends on whose turn it is: user characters skip
			// their animations and the other side plays them. With no current actor, or outside
			// such a wave, the global setting decides.
			get
			{
				if (isBigBossWave && currentCharacterInfo != null)
				{
					return currentCharacterInfo.isUser;
				}
				return BattleManager.Instance.skipAttackAnimations;
			}
		}

		public bool isBossWave
		{
			get { return _battleInfo.executeInfo.HasBoss(); }
		}

		public bool isBigBossWave
		{
			get { return BattleManager.Instance.isBigBossBattle; }
		}

		public string lastPlayedMotionResourceId { get; private set; }

		public BattleWaveCharacterCoordinate characterCoordinate { get; private set; }

		private BattleCharacterInfo currentCharacterInfo
		{
			// The head of the simulated action order is the character acting this turn. It is null
			// until the first `PrepareTurn` builds the order, and each turn replaces it.
			get
			{
				if (_simulationActionOrder == null || _simulationActionOrder.Count == 0)
				{
					return null;
				}
				return _simulationActionOrder[0];
			}
		}

		private int playerCommandCount
		{
			// Falls back to 0 when either the execute info or its user playing info is missing, so
			// the order UI can still be reset.
			get
			{
				if (executeInfo == null)
				{
					return 0;
				}

				if (executeInfo.userPlayingInfo == null)
				{
					return 0;
				}

				return executeInfo.userPlayingInfo.playerCommandCount;
			}
		}

		public bool isBigBossTurn
		{
			get { return currentCharacterInfo != null && currentCharacterInfo.isBigBoss; }
		}

		/// <summary>
		/// Horizontal spacing between characters used in `InitializeCharacter`.
		/// </summary>
		private const float CHARACTER_DISTANCE = 3f;

		private BattleInfo _battleInfo;
		private List<BattlePlayerBase> _players;
		/// <summary>
		/// Living characters as of the last `RefreshTurnCharacters`; dead ones are kept separately
		/// in `_deadCharacters`.
		/// </summary>
		private List<BattleCharacterInfo> _turnCharacters;
		private List<BattleCharacterInfo> _deadCharacters;
		private List<BattleCharacterInfo> _simulationActionOrder;
		private BattleCharacterInfo _prevCharacter;
		/// <summary>
		/// Set true just before a player is asked to choose. It is cleared when
		/// `_ExecuteActiveSkill` finishes or when `OnCommandSelected` rejects a command, and the
		/// turn loop polls it to know the action is done.
		/// </summary>
		private bool _isSelecting;
		private LongWaitDetector _longWaitDetector;
		private BattleSkillManager _skillManager;
		private BattleUICharacterPanel _characterPanel;
		/// <summary>
		/// Collects result phases so that later steps can yield on it until registered phases
		/// complete. `_ExecuteActiveSkill` clears it before registering a new one.
		/// </summary>
		private PhaseHolder _phaseHolder = new PhaseHolder();
		private BattleAutoUserTargeting _autoTargeting = new BattleAutoUserTargeting();
		/// <summary>
		/// True from the start of `_StartWaveBattle` until the first turn has been set up. It
		/// selects the first-turn callback and the short camera transition in
		/// `AlignIdlingPositions`.
		/// </summary>
		private bool _firstTurn;
		private BattleSkillAnimation _skillAnimation;
		private BattleSoullinkAnimation _soullinkAnimation;
		private BattleWaveAnimation _waveAnimation;
		private BattleTutorial _battleTutorial;

		private void Awake()
		{
			// The detector calls `OnLongWait` after 25 seconds. It is enabled only while a command
			// is awaited and disabled as soon as one arrives.
			_longWaitDetector = WeakAddComponent<LongWaitDetector>(gameObject);
			_longWaitDetector.onLongWait = OnLongWait;
			_longWaitDetector.detectTime = 25f;
			_longWaitDetector.enabled = false;
		}

		private void Start()
		{
		}

		private void OnDestroy()
		{
			// Releases the targeting UI if the UI manager still exists, since the wave can be
			// destroyed after the UI is gone.
			if (BattleUIManager.HasInstance && BattleUIManager.Instance.Targeting != null)
			{
				BattleUIManager.Instance.Targeting.OnReleaseTargeting();
			}
		}

		public bool HasAliveEnemy(int playerIndex)
		{
			return executeInfo != null && executeInfo.HasAliveEnemy(playerIndex);
		}

		public bool IsLastWave()
		{
			return waveInfo != null && waveInfo.IsBattleEnd();
		}

		public bool IsFirstWave()
		{
			return waveInfo != null && waveInfo.IsFirstWave();
		}

		/// <summary>
		/// The wave state is set to MAIN before the coroutine starts. The coroutine is not awaited
		/// here, and the tutorial coroutines run alongside it.
		/// </summary>
		public void StartWaveBattle()
		{
			BattleLogger.Log("StartWaveBattle");
			waveInfo.SetWaveState(GameEnum.BattleState.MAIN);
			Utility.StartCoroutineIfExist(this, _StartWaveBattle());

			if (IsTutorial)
			{
				PlayTutorial();
			}
		}

		/// <summary>
		/// Deadでないキャラクターを可視状態にする
		/// </summary>
		private void _ForceVisibleIfAlive()
		{
			if (executeInfo == null || executeInfo.characters == null)
			{
				return;
			}

			foreach (var c in executeInfo.characters)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(c);
				if (model == null)
				{
					continue;
				}
				
				if (c.isAlive)
				{
					model.color = Color.white;
					model.SetModelActive(true);
				}
			}
		}

		public bool IsPreStartTurn()
		{
			return waveInfo.IsPreStartTurn();
		}

		/// <summary>
		/// Each flag keeps one aspect as it is: visibility, current motion, or camera.
		/// `useMotionStartDelay` staggers idle motions by each character's position in the list
		/// rather than by its `positionIndex`.
		/// </summary>
		public void AlignIdlingPositions(
			bool keepCharacterVisibility,
			bool keepCharacterMotion,
			bool keepCameraTransform,
			bool useMotionStartDelay,
			float motionTransition = 0.3f)
		{
			var allys = executeInfo.GetAllyCharacter();
			var enemys = executeInfo.GetEnemyCharacter(0, false);

			for (int i = 0; i < allys.Count; i++)
			{
				// Allies are placed by their slot index using the wave's coordinate table and
				// scaled to the ally scale.
				var rot = characterCoordinate.GetAllyRotation(allys[i].positionIndex);
				var delay = 0f;
				
				BattleCharacterModelManager.Instance.SetCharacterTransform(
					allys[i],
					characterCoordinate.GetAllyPosition(allys[i].positionIndex),
					rot);

				var model = BattleCharacterModelManager.Instance.GetModel(allys[i]);
				model.SetModelScale(Vector3.one * BattleDefine.ALLY_SCALE);
				model.SwitchMesh(CharacterPartsMeshType.LOD);

				if (!keepCharacterMotion)
				{
					delay = useMotionStartDelay ? BattleDefine.ALLY_DELAY_TIME[i] : 0f;
					PlayCharacterWaitAnimation(allys[i], motionTransition, delay);
				}
			}

			// Enemies are placed using their slot, the total enemy count and their model offset.
			// They are turned 180 degrees around the Y axis to face the allies.
			for (int i = 0; i < enemys.Count; i++)
			{
				BattleCharacterModelManager.Instance.SetCharacterTransform(
					enemys[i],
					characterCoordinate.GetEnemyPosition(
						enemys[i].positionIndex,
						enemys.Count,
						enemys[i].modelPartsInfo.offset.position),
					Quaternion.AngleAxis(180f, new Vector3(0, 1, 0)));

				var model = BattleCharacterModelManager.Instance.GetModel(enemys[i]);
				model.SetModelScale(Vector3.one * BattleDefine.ENEMY_SCALE);
				model.SwitchMesh(CharacterPartsMeshType.LOD);

				if (!keepCharacterMotion)
				{
					float delay = useMotionStartDelay ? BattleDefine.ENEMY_DELAY_TIME[i] : 0f;
					PlayCharacterWaitAnimation(enemys[i], motionTransition, delay);
				}
			}

			// Builds the full list of model indices to activate from the living allies and enemies
			// and resets their color to white. Models not in the list are left to
			// `SetCharacterActiveList`.
			if (!keepCharacterVisibility)
			{
				var activeList = new List<int>();

				allys.FindAll(c => c.isDie == false).ForEach(
					c =>
					{
						activeList.Add(c.modelIndex);
						BattleCharacterModelManager.Instance.GetModel(c).color = Color.white;
					});
				enemys.FindAll(c => c.isDie == false).ForEach(
					c =>
					{
						activeList.Add(c.modelIndex);
						BattleCharacterModelManager.Instance.GetModel(c).color = Color.white;
					});
				
				CharacterManager.Instance.SetCharacterActiveList(activeList.ToArray());
			}

			if (!keepCameraTransform)
			{
				// The camera motion is chosen from the big boss idle motions when one carries
				// camera data; otherwise the default idle camera is used.
				var motionDefine = _FindIdleCameraMotion();

				GameCameraController.Instance.basePosition = BattleDefine.GetIdleCameraBasePosition(isBigBossWave);
				GameCameraController.Instance.baseRotation = Quaternion.identity;

				var animationTransitionIdle = 0f;
				if (_firstTurn)
				{
					// 初回はWaveAnimation演出しきる前にキャラを配置するので、カメラをその場で切り替える
					if (_waveAnimation != null)
					{
						animationTransitionIdle = 0.1f;
					}
				}

				// Clamping to `motionTransition` keeps the camera no slower than the characters.
				// For example, on the first turn after a normal intro, min(0.1, 0.3) gives 0.1.
				// After a unique intro, min(0.1, 0) gives 0. On every later turn the result is 0.
				animationTransitionIdle = Mathf.Min(animationTransitionIdle, motionTransition);
				GameCameraController.Instance.PlayMotion(motionDefine, animationTransitionIdle);
			}
		}

		private IEnumerator _StartWaveBattle()
		{
			// `playAny` records whether anything was played before the first turn, and is passed
			// on to `onFirstTurn`.
			_firstTurn = true;
			var playAny = false;

			if (!BattleManager.Instance.isArena)
			{
				BattleUIManager.Instance.GetHeaderPanel().SetWaveCount(
					BattleManager.Instance.currentWaveIndex,
					BattleManager.Instance.battleWaveCount);
				BattleUIManager.Instance.GetHeaderPanel().SetWaveCountVisibility(true);
			}

			BattleUIManager.Instance.SetFadeSpriteColor(Color.black, false);
			// Clears the turn-order display for the current command count before the first order
			// is drawn.
			BattleUIManager.Instance.GetOrderController().ResetOrder(playerCommandCount);

			// A fresh wave is still before its first turn and gets the intro animation. A wave
			// resumed from save data skips the intro and snaps characters into place with no
			// transition.
			if (_battleInfo.executeInfo.waveInfo.IsPreStartTurn())
			{
				playAny = true;
				yield return Utility.StartCoroutineIfExist(this, PlayWaveAnimation());

				// A missing or unique intro ends with characters already posed, so they are placed
				// instantly. A normal intro blends them in over 0.3 seconds.
				if (_waveAnimation == null || _waveAnimation.IsUniqueAnimation)
				{
					AlignIdlingPositions(false, false, false, false, 0f);
				}
				else
				{
					AlignIdlingPositions(false, false, false, false, 0.3f);
				}
			}
			else
			{
				AlignIdlingPositions(false, false, false, false, 0f);
			}

			BattleUIManager.Instance.ShowHeaderAndFooter();
			// Waits for the 0.3 second fade from black to finish before showing the header, so the
			// header appears on a visible screen.
			yield return BattleUIManager.Instance.FadeIn(Color.black, 0.3f)
			                          .WaitForCompletion();
			BattleUIManager.Instance.GetHeaderPanel().Show();

			// バトルの開始時に発動する効果を実行する。
			yield return this.AddComponent<BattlePassiveSkillPhase>()
				.Execute(
					this,
					_skillManager,
					true,
					executeInfo.GetAllyCharacter(0));
			yield return this.AddComponent<BattlePassiveSkillPhase>()
				.Execute(
					this,
					_skillManager,
					false,
					executeInfo.GetEnemyCharacter(0, true));

			yield return this.AddComponent<BattleLeaderSkillPhase>()
				.Execute(
					this,
					_skillManager,
					true,
					executeInfo.GetAllyCharacter(0));

			yield return this.AddComponent<BattleLeaderSkillPhase>()
				.Execute(
					this,
					_skillManager,
					false,
					executeInfo.GetEnemyCharacter(0, true));

			// この書き方をしないとログが暗号化されない
			using (LoggerManager.StartEncrypt())
			{
				BattleLogger.Log(BattleStringUtility.CreateExecuteInfoLog(_battleInfo.executeInfo));
			}

			// One iteration per turn. The loop only exits through the `break` statements in the
			// end-of-wave branch.
			while (true)
			{
				// ターン毎にシード値を設定する
				_battleInfo.ApplyTurnSeed();

				// End conditions are checked before a turn is prepared, so a wave that is already
				// decided never starts another turn.
				if (_IsEndWave())
				{
					playAny = true;
					if (_phaseHolder.HasBossFinish)
					{
						_characterPanel.Hide();
					}
					// Waits for pending result phases, a short delay, and any playing drop
					// animation before deciding the result.
					yield return _phaseHolder;
					yield return new WaitForSeconds(0.1f);
					yield return new WaitWhile(() => BattleUIManager.Instance.GetDropManager().PlayAny);

					if (IsTutorial && IsFirstWave())
					{
						yield return Utility.StartCoroutineIfExist(this,
							_battleTutorial.WaveOneTutorialEndCoroutine(_prevCharacter.skills));
					}

					// Decided from the current survivors. See `_GetBattleResult` for the order of
					// the checks.
					GameEnum.BattleEndType resultEnum = _GetBattleResult();

					// A win that is not the final wave leaves the loop so the next wave can start.
					// If both sides were wiped, the result still reads WIN because enemies are
					// checked first, so this branch plays a LOSE result before leaving.
					if (resultEnum == GameEnum.BattleEndType.WIN && IsLastWave() == false)
					{
						_characterPanel.Hide();
						// 勝利したが次のWaveがある

						if (!_battleInfo.executeInfo.HasAliveAlly())
						{
							// MELODY-2108 生き残ってるキャラがいない場合はリザルト演出せず撃破扱いにする
							yield return StartCoroutine(_WaveResult(GameEnum.BattleEndType.LOSE, null));
						}
						break;
					}

					// A final-wave win, a loss or a draw shows the result screen. When the player
					// continues, the panel is shown again and this same iteration goes on to
					// prepare a turn.
					_characterPanel.Hide();
					bool isContinue = false;
					yield return StartCoroutine(_WaveResult(resultEnum, (val) => isContinue = val));

					if (isContinue == false)
					{
						break;
					}

					_characterPanel.Show();
				}

				// Rebuilds the living lists, advances attack gauges and reorders actors, which
				// makes `currentCharacterInfo` valid for the rest of the iteration.
				PrepareTurn();

				var sb = new StringBuilder();
				sb.Append("=== Turn Start - Player:").Append(currentCharacterInfo.playerIndex)
				  .Append(" Chara:").Append(currentCharacterInfo.index).Append(" ===");
				Debug.Log(TextUtility.GetUnityColorString(Color.magenta, sb.ToString()));

				_characterPanel.RefreshBuffGauges();
				_characterPanel.SetActiveAttributeColor(currentCharacterInfo.mainAttribute);
				_characterPanel.SetDisableActiveMode();
				BattleUIManager.Instance.Targeting.UpdateTargeting(AutoTargeting);
				BattleUIManager.Instance.Targeting.OnStartTurn();

				if (_firstTurn)
				{
					InvocationHelper.InvokeSafe(onFirstTurn, playAny);
					yield return new WaitForSeconds(0.1f);
					BattleUIManager.Instance.Targeting.OnAutoMode(isAutoMode);
				}

				_firstTurn = false;

				if (IsTutorial)
				{
					_battleTutorial.MoveForwardTutorialProgress();
				}

				// A turn is skipped when an effect blocks the actor or no skill can be used. A big
				// boss in DOWN mode is handled as breaking and does not act either.
				bool skipTurn = AttachEffectManager.CheckTurnSkip(currentCharacterInfo) || !_HasUsableSkill(currentCharacterInfo);
				bool breaking = _IsBreakingEnemy(currentCharacterInfo);

				if (skipTurn || breaking)
				{
					// A non-boss actor that loses its turn while holding a charged skill has the
					// charge cancelled and rotated to the next charge skill.
					if (currentCharacterInfo.HasChargedSkill() && !currentCharacterInfo.isBigBoss)
					{
						currentCharacterInfo.CancelChargeSkill();
						currentCharacterInfo.SwitchChargeSkill();
					}

					yield return Utility.StartCoroutineIfExist(this, SkipAttackTurn());
				}
				else
				{
					// 操作キャラクター選択
					_ForceVisibleIfAlive();
					_characterPanel.Show();
					_characterPanel.SelectingEffector.ShowSelection(currentCharacterInfo);
					BattleUIManager.Instance.GetOrderController().IsAuto = isAutoMode;
					BattleUIManager.Instance.GetOrderController()
					               .PlayOrder(_battleInfo.fixedInfo, _prevCharacter, _simulationActionOrder, playerCommandCount);

					if (!isAutoMode)
					{
						BattleManager.Instance.PlayVoice(currentCharacterInfo, GameEnum.BattleVoiceScene.COME_TURN);
					}

					_isSelecting = true;
					_longWaitDetector.enabled = true;

					// A short pause in auto mode so the selection highlight is visible before the
					// automatic command is issued.
					if (isAutoMode)
					{
						yield return new WaitForSeconds(0.125f);
					}

					// `_players` is indexed by the actor's `playerIndex`. `SelectTurn` eventually
					// reports back through `OnCommandSelected`.
					_players[currentCharacterInfo.playerIndex].SelectTurn(currentCharacterInfo);

					while (_isSelecting)
					{
						yield return 0;
					}
				}

				// End-of-turn effects run for skipped turns too. `FinalizeTurn` receives
				// `skipTurn` so that a skipped actor is returned to its idle motion.
				yield return _characterPanel.UpdateAllState();
				yield return Utility.StartCoroutineIfExist(this, FinalizeTurn(skipTurn));

				while (_isSelecting)
				{
					yield return 0;
				}

				// A DOWN-mode big boss counts down its DOWN turns here and may be woken by force.
				if (breaking)
				{
					yield return StartCoroutine(_StepBigBossTurn(currentCharacterInfo));
				}

				// Bosses that used a break skill this turn, but are not yet in DOWN mode, advance
				// their mode after the turn's phases finish.
				var breakingBoss = _GetBreakAnimationBigBosses();
				
				// Breakingではない、ブレイクスキルの硬直状態に入ったボスがいれば、状態を更新する
				if (breakingBoss.Count > 0)
				{
					yield return StartCoroutine(_BossBreak(breakingBoss));
				}

				// Kept for the order bar animation and for the tutorial's wave-one end step.
				_prevCharacter = currentCharacterInfo;
				// Skipped turns do not advance the turn count.
				if (skipTurn == false)
				{
					executeInfo.CountUpTurn();
				}

				yield return StartCoroutine(_OnTurnEnd());

				// ターン毎にシード値を更新する
				_battleInfo.UpdateTurnSeed();

				Debug.Log(TextUtility.GetUnityColorString(Color.magenta, "=== Turn End ==="));

				// Resume data is written at the end of every turn. A failed save is only logged
				// and the battle goes on.
				var saved = BattleManager.Instance.SaveExecuteData();
				if (saved == false)
				{
					LoggerManager.logger.LogError("Game", "セーブに失敗した。とてもまずい。");
				}
				else
				{
					Debug.Log("Save Resume Data!");
				}

				// 全キャラクターにどのようなバフがあるのかを記録しておく
				// using は大量のログを暗号化する時に利用する。ファイルでのログ記録が遅くなるor出来なくなるため。
				using (LoggerManager.StartEncrypt())
				{
					BattleLogger.Log(BattleStringUtility.CreateCharactersLog(_battleInfo.executeInfo.characters));
				}
			}

			// Reached only after the loop exits.
			BattleUIManager.Instance.GetOrderController().ResetOrder(playerCommandCount);
			// プレイヤーの集団が居ない = 負けた場合は勝利ボイスを再生しない
			if (!executeInfo.HasAliveEnemy() && !executeInfo.waveInfo.IsBattleEnd())
			{
				BattleManager.Instance.PlayVoice(currentCharacterInfo, GameEnum.BattleVoiceScene.WAVE_CLEAR);
			}

			// WAVE終了時のスキル効果があれば発動
			_skillManager.FinalizeWave(_turnCharacters);

			// WAVEの状態で分岐移行を切り替える場合はここに記述。
			waveInfo.SetWaveState(GameEnum.BattleState.END);
		}

		private bool _IsBreakingEnemy(BattleCharacterInfo enemy)
		{
			if (BattleUtility.IsBigBossIndex(enemy) == false)
			{
				return false;
			}
			
			var mode = executeInfo.GetBigBossModeInfo(
				enemy.bigBossReference.bigBossIndex,
				enemy.bigBossReference.bigBossModeIndex);
			
			if (mode == null)
			{
				return false;
			}
	
			return mode.mode == BigBossMode.DOWN;
		}

		private IEnumerator _StepBigBossTurn(BattleCharacterInfo boss)
		{
			if (boss == null || boss.isBigBoss == false)
			{
				yield break;
			}

			var bigBossInfo = executeInfo.GetBigBossInfo(boss.bigBossReference.bigBossIndex);
			if (bigBossInfo == null || bigBossInfo.currentMode == null)
			{
				yield break;
			}
			
			// ターン経過
			bigBossInfo.currentMode.CountUpTurn();
			
			// UI表示
			var ui = _characterPanel.GetUICharacter(boss.index);
			var bigBossUI = ui as BattleUIBigBoss;
			if (bigBossUI != null)
			{
				yield return bigBossUI.OnStepBigBossTurn();
			}

			// 中断/継続を判定
			if (!bigBossInfo.currentMode.forceAbort)
			{
				yield break;
			}

			using (LoggerManager.StartEncrypt())
			{
				// Logs the mode move as old/total => new/total. For example, mode 1 of 3 logs "1/3
				// => 2/3", followed by the boss's current and total HP.
				BattleLogger.LogFormat(UnityEngine.LogType.Log, "StepBigBossModeIndex: {0}/{2} => {1}/{2}\nBossHP: {3}/{4}",
					bigBossInfo.currentModeIndex, bigBossInfo.currentModeIndex + 1, bigBossInfo.modeList.Count,
					boss.currentHp, boss.totalHealth);
			}
			
			// 中断する場合は強制的にモードを切り替え
			//  - 死ぬ前のスキル状態でHPを削る
			yield return _PlayBigBossWakeUpPhase(boss);
			// The HP change is wrapped in a checksum update scope, so the stored checksum reflects
			// the damage.
			using (_battleInfo.StartCheckSumUpdate())
			{
				boss.Damage(boss.currentHp);
			}
			// The mode index is stepped only after the damage, so the drained HP belongs to the
			// mode that is ending.
			bigBossInfo.StepBigBossModeIndex();
			
			// 再表示
			AlignIdlingPositions(false, false, false, false, 0.3f);
			_characterPanel.Initialize(executeInfo);
			BattleUIManager.Instance.Targeting.Initialize(
				BattleUIManager.Instance.GetCharacterPanel().CharacterGroup,
				executeInfo);

			_players.ForEach(p => p.RegisterUIInput(this));
		}

		private IEnumerator _PlayBigBossWakeUpPhase(BattleCharacterInfo boss)
		{
			if (boss == null || boss.bigBossInfo == null)
			{
				yield break;
			}
			
			// - 子ボスキャラの起床演出再生する
			var nextChildren = executeInfo.GetBigBossChildCharacters(
				boss.bigBossInfo.bigBossIndex,
				boss.bigBossInfo.currentModeIndex + 1);
			
			var wakeUp = this.AddComponent<BigBossWakeUpPhase>();
			wakeUp.Initialize(this, boss, nextChildren);
			yield return wakeUp.Play();
		}
		
		/// <summary>
		/// Breakスキルを繰り出して硬直状態のボスの状態を更新する
		/// </summary>
		/// <returns></returns>
		private List<BattleCharacterInfo> _GetBreakAnimationBigBosses()
		{
			var breakingBosses = executeInfo.GetEnemyCharacter(
				0,
				(enemy) => enemy.isBossBreaked);

			// DOWNモードに居る場合は除外
			var retList = new List<BattleCharacterInfo>();
			foreach (var b in breakingBosses)
			{
				var bigBossInfo = executeInfo.GetBigBossInfo(b.bigBossReference.bigBossIndex);
				if (bigBossInfo.currentMode.mode == BigBossMode.DOWN)
				{
					continue;
				}
				
				retList.Add(b);
			}
			return retList;
		}

		/// <summary>
		/// 1:n関係となるボスの、nの配列、いわゆる子ボスキャラのリストを取得する
		/// </summary>
		/// <param name="breakBigBosses"></param>
		/// <returns></returns>
		private IDictionary<BattleCharacterInfo,List<BattleCharacterInfo>> _GetCurrentBigBossChildren(List<BattleCharacterInfo> breakBigBosses)
		{
			var result = new Dictionary<BattleCharacterInfo, List<BattleCharacterInfo>>();
			if (breakBigBosses == null || executeInfo == null
				|| executeInfo.bigBossChildren == null)
			{
				return result;
			}
			
			var dict = new ListValueDictionary<BattleCharacterInfo, BattleCharacterInfo>();
			
			foreach (var bbChild in executeInfo.bigBossChildren)
			{
				if (bbChild.targetBigBoss == null || bbChild.currentMode == null)
				{
					continue;
				}

				foreach (var boss in breakBigBosses)
				{
					if (bbChild.targetBigBoss.Equals(boss.bigBossInfo) == false)
					{
						continue;
					}

					// bossと子キャラクターを関連付ける
					bool Target(BattleCharacterInfo c)
					{
						return c.isEmptyHp == false && c.index == bbChild.currentMode.statusIndex;
					}
					dict.AddToList(boss, executeInfo.GetCharacter(Target));
				}
			}

			return dict.InnerDictionary;
		}
		
		private IEnumerator _BossBreak(List<BattleCharacterInfo> breakBosses)
		{
			yield return _phaseHolder;

			foreach (var bossCharacterInfo in breakBosses)
			{
				var bossInfo = executeInfo.GetBigBossInfo(bossCharacterInfo.bigBossReference.bigBossIndex);

				var nextBossMode = bossInfo.nextMode;
				if (nextBossMode == null || nextBossMode.mode != BigBossMode.DOWN)
				{
					bossInfo.StepBigBossModeIndex();
					continue;
				}
				
				// DOWN状態なら子ボスキャラは殺して、DOWN状態として表示させる
				var phase = this.AddComponent<BigBossBreakPhase>();
				var children = executeInfo.GetBigBossChildCharacters(
					bossInfo.bigBossIndex,
					bossInfo.currentModeIndex);
				
				phase.Initialize(this, bossCharacterInfo, children);
				yield return phase.Play();

				// Killing the children and stepping the mode share one checksum update scope, so
				// both changes are covered by a single checksum refresh.
				using (_battleInfo.StartCheckSumUpdate())
				{
					// 子ボスキャラを殺す
					children.ForEach(c => c.Damage(c.totalHealth));
					bossInfo.StepBigBossModeIndex();
				}
			}

			// Runs after all bosses are processed, even when every boss only stepped its mode, so
			// the layout and UI always match the new modes.
			AlignIdlingPositions(false, false, false, false, 0.3f);
			_characterPanel.Initialize(executeInfo);
			BattleUIManager.Instance.Targeting.Initialize(
				BattleUIManager.Instance.GetCharacterPanel().CharacterGroup,
				executeInfo);

			_players.ForEach(p => p.RegisterUIInput(this));
		}

		private IEnumerator _WaveResult(GameEnum.BattleEndType resultEnum, Action<bool> onComplete)
		{
			BattleResult result = gameObject.AddComponent<BattleResult>();
			result.Initialize(BattleManager.Instance.apiRequester, resultEnum, _battleInfo);

			while (result.isPlaying)
			{
				yield return 0;
			}

			var isContinue = result.isContinue;
			result.ResultAnimation.DestroyAllAnimations();
			Destroy(result);

			if (!isContinue)
			{
				BattleManager.Instance.RefreshBattleSpeed();
				BattleUIManager.Instance.GetAutoButton().UpdateButton();
				BattleUIManager.Instance.GetHeaderPanel().SpeedButton.UpdateButton();
				InvocationHelper.InvokeSafe(onComplete, false);
				yield break;
			}

			yield return this.AddComponent<BattleContinuePhase>().Execute(
				this,
				executeInfo,
				_Checksum,
				_Updatesum);

			RefreshTurnCharacters();
			BattleManager.Instance.RefreshBattleSpeed();
			BattleUIManager.Instance.GetAutoButton().UpdateButton();
			BattleUIManager.Instance.GetHeaderPanel().SpeedButton.UpdateButton();
			InvocationHelper.InvokeSafe(onComplete, true);
		}

		private bool _HasUsableSkill(BattleCharacterInfo character)
		{
			if (character == null)
			{
				return false;
			}

			foreach (var s in character.skills)
			{
				if (s.remainCoolDown != 0)
				{
					continue;
				}
				
				if (AttachEffectManager.HasEffectiveTarget(s, executeInfo.characters))
				{
					return true;
				}
			}

			if (character.chargeSkillHolder != null && character.chargeSkillHolder.currentChargeSkill != null)
			{
				return character.chargeSkillHolder.currentChargeSkill.isCharged;
			}

			return false;
		}

		private IEnumerator PlayWaveAnimation()
		{
			BattleCurrentWaveInfo waveInfo = _battleInfo.executeInfo.waveInfo;

			if (waveInfo.IsPreStartTurn() == false)
			{
				// waveInfo.turnInWave 等しく 0 以上
				Debug.Log("resume wave " + waveInfo.turnInWave);
				yield break;
			}

			if (_battleInfo.executeInfo.currentWaveIndex == 0)
			{
				var voiceChara = Utility.RandomPick(_battleInfo.executeInfo.GetAllyCharacter(0, c => c.isAlive));
				BattleManager.Instance.PlayVoice(voiceChara, GameEnum.BattleVoiceScene.START);
			}

			BattleUIManager.Instance.HideHeaderAndFooter();
			// The intro component is kept in `_waveAnimation` because `AlignIdlingPositions` and
			// `_StartWaveBattle` read it afterwards.
			_waveAnimation = WeakAddComponent<BattleWaveAnimation>(this);
			_waveAnimation.wave = this;
			yield return _waveAnimation.PlayWaveAnimation(
				waveInfo.waveCount,
				waveInfo.allWaveCount,
				isBossWave,
				isBigBossWave,
				executeInfo.GetAllyCharacter(),
				executeInfo.GetEnemyCharacter(0, false));
		}

		public void PlayCharacterWaitAnimation(BattleCharacterInfo character, float transition, float delay)
		{
			var motionType = SelectIdleMotion(character);
			// DOWN poses are applied with no blend, so a downed boss snaps straight into place.
			transition = (motionType == BattleResourceManager.CharacterMotionType.DOWN) ? 0f : transition;
			BattleCharacterModelManager.Instance.PlayCharacterMotion(character, SelectIdleMotion(character), transition, delay);
		}

		public BattleResourceManager.CharacterMotionType SelectIdleMotion(BattleCharacterInfo info)
		{
			if (!info.isBigBoss)
			{
				return AttachEffectManager.SelectIdleMotion(info);
			}
			
			// ボスキャラクターの場合、以下の処理を行う
			// - DOWN状態の場合は、DOWN状態を返す
			var mode = executeInfo.GetBigBossModeInfo(
				info.bigBossReference.bigBossIndex,
				info.bigBossReference.bigBossModeIndex);
			if (mode != null && mode.mode == BigBossMode.DOWN)
			{
				return BattleResourceManager.CharacterMotionType.DOWN;
			}
			
			return AttachEffectManager.SelectIdleMotion(info);
		}

		public BattleResourceManager.CharacterMotionType SelectIdleDamageMotion(BattleCharacterInfo info)
		{
			if (!info.isBigBoss)
			{
				return BattleResourceManager.CharacterMotionType.DAMAGE;
			}
			
			// ボスキャラクターの場合、以下の処理を行う
			// - DOWN状態の場合は、DOWN_DAMAGE状態を返す
			var mode = executeInfo.GetBigBossModeInfo(
				info.bigBossReference.bigBossIndex,
				info.bigBossReference.bigBossModeIndex);
			if (mode != null && mode.mode == BigBossMode.DOWN)
			{
				return BattleResourceManager.CharacterMotionType.DAMAGE_DOWN;
			}
			
			return BattleResourceManager.CharacterMotionType.DAMAGE;
		}

		private MotionDefine _FindIdleCameraMotion()
		{
			// ボスが居る場合、ボスのIdle＆予備動作でカメラコンテ有無チェック
			if (executeInfo.hasBigBoss)
			{
				var bossList = executeInfo
					.GetEnemyCharacter(0, false)
					.FindAll(c => c.isBigBoss);
				
				foreach (var boss in bossList)
				{
					var motionType = SelectIdleMotion(boss);
					var motionDefine = BattleResourceManager.Instance.GetMotionDefine(boss, motionType);
					if (motionDefine != null && motionDefine.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null)
					{
						return motionDefine;
					}
					
					motionDefine = BattleResourceManager.Instance.GetMotionDefine(
						boss, BattleResourceManager.CharacterMotionType.IDLE);
					if (motionDefine != null && motionDefine.GetAnimationData(MotionDefine.AnimationType.CAMERA) != null)
					{
						return motionDefine;
					}
				}
			}
			
			// それ以外の場合はデフォルトバトルのIdleカメラ(ネクストカメラ)を返す
			return BattleResourceManager.Instance.GetMotionDefine(BattleResourceManager.CameraMotionType.IDLE);
		}

		private bool CheckExterminate()
		{
			if (!_battleInfo.executeInfo.HasAliveAlly())
			{
				return true;
			}

			if (!_battleInfo.executeInfo.HasAliveEnemy())
			{
				return true;
			}

			return false;
		}

		private bool _IsEndWave()
		{
			if (CheckExterminate())
			{
				return true;
			}

			if (!hasNextTurn)
			{
				return true;
			}

			return false;
		}

		private GameEnum.BattleEndType _GetBattleResult()
		{
			if (!_battleInfo.executeInfo.HasAliveEnemy())
			{
				return GameEnum.BattleEndType.WIN;
			}

			if (!_battleInfo.executeInfo.HasAliveAlly())
			{
				return GameEnum.BattleEndType.LOSE;
			}

			return GameEnum.BattleEndType.DRAW;
		}

		private void OnCommandSelected(BattleSelectCommand command)
		{
			_longWaitDetector.enabled = false;

			// Invalid選択
			int playerIndex = -1;
			for (int i = 0; i < _players.Count; i++)
			{
				if (_players[i] == command.player)
				{
					playerIndex = i;
				}
			}

			if (!_isSelecting || currentCharacterInfo.playerIndex != playerIndex)
			{
				Debug.LogError("Invalid Select. player index: current-" + currentCharacterInfo.playerIndex + " , " +
				               playerIndex);
				_isSelecting = false;
				return;
			}

			BattleCharacterSkillInfo selectedSkill = null;
			// Indices at or past the normal skill count select the charge skill. For example, with
			// 3 skills, index 3 uses the current charge skill when it is charged.
			if (currentCharacterInfo.skills.Count <= command.skillIndex)
			{
				// 精霊の力を使うコマンド
				if (currentCharacterInfo.currentChargeSkill != null)
				{
					if (currentCharacterInfo.currentChargeSkill.isCharged)
					{
						selectedSkill = currentCharacterInfo.currentChargeSkill.skill;
						currentCharacterInfo.currentChargeSkill.CountUpUseCount();
					}
					else
					{
						Debug.LogError("currentCharacterInfo.currentChargeSkill.isCharged != true");
					}
				}
				else
				{
					Debug.LogError("currentCharacterInfo.currentChargeSkill == null");
				}
			}
			else
			{
				// 通常スキルのコマンド
				selectedSkill = currentCharacterInfo.skills[command.skillIndex];
			}

			if (selectedSkill == null)
			{
				// スキルがnull
				Debug.LogError("Invalid Select. player index  (null skill): current-" + currentCharacterInfo.playerIndex + " , " +
				               playerIndex);
				_isSelecting = false;
				return;
			}

			// A selected skill that cannot be used is rejected in the same way, and the turn loop
			// moves on.
			if (!selectedSkill.canUseSkill)
			{
				// クールダウンしてない
				Debug.LogError("Not yet cooldowned. Please reselect command");
				_isSelecting = false;
				return;
			}

			var sb = new StringBuilder();

			sb.AppendLine("-CommandSelected-");
			sb.Append("Player:").Append(playerIndex).Append(" Skill:").Append(selectedSkill.name);

			Debug.Log(TextUtility.GetUnityColorString(Color.yellow, sb.ToString()));
			Debug.Log(TextUtility.GetUnityColorString(Color.red, "break point "));

			// `_isSelecting` stays true while the skill coroutine runs. It is cleared only at the
			// end of `_ExecuteActiveSkill`.
			BattleUIManager.Instance.GetMainPanel().Hide();

			Utility.StartCoroutineIfExist(
				this,
				_ExecuteActiveSkill(selectedSkill, command.target));
		}

		/// <summary>
		/// Returns the running coroutine so the caller can yield until loading finishes.
		/// </summary>
		public YieldInstruction Initialize(BattleInfo info, List<BattlePlayerBase> players, bool isStartWave)
		{
			return Utility.StartCoroutineIfExist(this, _Initialize(info, players, isStartWave));
		}

		private IEnumerator _Initialize(BattleInfo info, List<BattlePlayerBase> players, bool isStartWave)
		{
			_turnCharacters = new List<BattleCharacterInfo>();

			_battleInfo = info;
			_skillManager = this.AddComponent<BattleSkillManager>();
			_skillManager.Initialize(info);

			_characterPanel = BattleUIManager.Instance.GetCharacterPanel();
			_characterPanel.Initialize(executeInfo);
			characterCoordinate = new BattleWaveCharacterCoordinate();
			characterCoordinate.Initialize(
				_battleInfo.fixedInfo.waves[_battleInfo.executeInfo.waveInfo.waveCount]);

			BattleUIManager.Instance.Targeting.Initialize(
				BattleUIManager.Instance.GetCharacterPanel().CharacterGroup,
				executeInfo);

			BattleUIManager.Instance.GetHeaderPanel().SkillAnimationButton.Initialize(true);
			UpdateBossDamageLabel(false);

			_players = players;
			_players.ForEach(
				p =>
				{
					p.InitializeWave(OnCommandSelected);
					p.OnStartWave(this);
					p.RegisterUIInput(this);
				});

			var textureLoading = BattleResourceManager.Instance.LoadAllTexture(
				info.fixedInfo,
				info.executeInfo.waveInfo.waveCount);

			// The managed-model set is cleared before any model is updated in this pass. Unmanaged
			// models are destroyed only after the enemy models, and the ally models when
			// requested, have been updated.
			BattleCharacterModelManager.Instance.ClearManagedModelIdSet();
			var motionLoading = BattleResourceManager.Instance.ReloadRequiredMotions(_battleInfo.executeInfo.waveCharacters);

			var enemyInitializing = Utility.StartCoroutineIfExist(
				this,
				InitializeCharacter(false, _battleInfo.executeInfo.GetEnemyCharacter(0, true)));

			if (isStartWave)
			{
				// 途中のwaveから再開する場合は自分の初期化をしない
				yield return Utility.StartCoroutineIfExist(
					this,
					InitializeCharacter(true, _battleInfo.executeInfo.GetAllyCharacter()));
			}

			yield return enemyInitializing;
			BattleCharacterModelManager.Instance.DestroyUnmanagedModels();
			yield return textureLoading;
			yield return motionLoading;

			BattleResourceManager.Instance.PreDownloadSpecialAttackModels(
				executeInfo.GetCharacter(c => c != null && c.isAlive));
		}

		private IEnumerator InitializeCharacter(bool isUser, List<BattleCharacterInfo> characters)
		{
			Vector3 characterPos = new Vector3((characters.Count - 1) * 0.5f * CHARACTER_DISTANCE, 0f, 0f);

			if (!isUser)
			{
				characterPos.x = characterPos.x * -1f;
			}

			foreach (var c in characters)
			{
				bool load = true;
				bool success = false;

				BattleCharacterModelManager.Instance.UpdateModel(c, (isSuccess, model) =>
				{
					load = false;
					success = isSuccess;
				});

				while (load)
				{
					yield return 0;
				}

				if (!success)
				{
					Debug.LogError("update model failed." + c.name);
				}
			}
		}

		private void PrepareTurn()
		{
			// 生存しているキャラクター
			RefreshTurnCharacters();
			// 総速度
			var tempList = _skillManager.PreChargeAttackGauge(_turnCharacters, _deadCharacters);
			ChargeAttackGauge(tempList);
			// もう一度生存チェック
			RefreshTurnCharacters();

			SortTurnCharactersByAttachGauge(tempList);

			_skillManager.PrepareTurn(currentCharacterInfo);

			foreach (var c in _turnCharacters)
			{
				c.CopyCurrentHp();
			}
		}

		/// <summary>
		/// クリティカルが出ている時に選択したい。
		/// </summary>
		/// <returns></returns>
		private BattleCharacterInfo _SelectSoullinkCheerer(
			Dictionary<BattleCharacterInfo, AttachEffect.AttachEffectTempResult> results)
		{
			// チュートリアル時は特別なロジックを通す
			if (IsTutorial)
			{
				return ExecuteTutorialSoulLink(results);	
			}

			if (results == null)
			{
				return null;
			}

			if (currentCharacterInfo == null || !currentCharacterInfo.isUser)
			{
				return null;
			}

			bool hasCritical = false;
			foreach (var r in results)
			{
				if (r.Key == null)
				{
					continue;
				}

				if (!r.Value.hasCritical)
				{
					continue;
				}

				if (currentCharacterInfo.playerIndex == r.Key.playerIndex)
				{
					// 自分の攻撃がクリティカル
					continue;
				}

				hasCritical = true;
				break;
			}

			if (!hasCritical)
			{
				return null;
			}

			// クリティカルした人(敵)ではない、かつ、同じ味方キャラ
			List<BattleCharacterInfo> selectable =
				executeInfo.GetAllyCharacter(currentCharacterInfo.playerIndex)
				           .FindAll(
					           character =>
					           {
						           if (character.index == currentCharacterInfo.index)
						           {
							           // 自分自身
							           return false;
						           }

						           // ボスの精霊ソルは存在しない前提
						           return character.isDie == false && !AttachEffectManager.CheckTurnSkip(character);
					           });

			if (selectable.Count == 0)
			{
				return null;
			}

			return Utility.RandomPick(selectable);
		}

		private IEnumerator _ExecuteActiveSkill(BattleCharacterSkillInfo selectedSkill, int target)
		{
			yield return isBigBossWave ? _phaseHolder : null;

			// スキルから画面側にスキップフラグを送り画面側がスキップするか判定する
			bool skipMode = skipAnimations;
			// Example: in a big boss wave, a user's special motion with the global skip off sets
			// `forcePlayMode`. That overrides the skip that `skipAnimations` returns for user
			// turns, so the finisher still plays.
			bool forcePlayMode = isBigBossWave
			                     && selectedSkill.character.isUser && !BattleManager.Instance.skipAttackAnimations
			                     && !string.IsNullOrEmpty(selectedSkill.resourceId)
			                     && BattleDefine.IsSpecialSkillMotion(selectedSkill.resourceId);

			if (forcePlayMode)
			{
				// 必殺エフェクトだけ再生
				// その他のエフェクトはスキップ
				skipMode = false;
			}

			// Taken before the skill runs, so the animation can tell who was alive before this
			// attack.
			var beforeAlives = executeInfo.GetCharacter(c => c.isAlive);
			var skill = _skillManager.ExecuteSkill(currentCharacterInfo, selectedSkill, target);

			// Big boss wave skills without a camera motion are shown only as a cut-in, unless
			// force play is on.
			bool isNonCameraMotion = !BattleCharacterModelManager.Instance.HasCameraMotion(skill)
			                         && isBigBossWave
			                         && !forcePlayMode;

			var results = _skillManager.AttackTurn(
				currentCharacterInfo,
				_turnCharacters,
				_deadCharacters);

			// Targets are kept when they were attacked, or when they were not hit but still
			// received a negative effect, so that effect can be shown.
			var attackedTargetList = new List<AttachEffect.AttachEffectTempResult>();
			foreach (var result in results)
			{
				if (result.Value.isAttacked)
				{
					attackedTargetList.Add(result.Value);
				}
				else
				{
					// 付与効果やバフによって攻撃ダメージ以外の結果が出ているキャラクターなど
					// 攻撃は通常通りmiss等で無かった場合でも、ダメージ以外のリザルト情報(バフ解除等)を演出時に利用したい
					if (result.Value.hasAnyNegativeEffect)
					{
						attackedTargetList.Add(result.Value);
					}
				}
			}

			// シネマモードじゃないか
			if (!skipMode && !isNonCameraMotion)
			{
				_characterPanel.Hide();
				BattleUIManager.Instance.GetDropManager().SetVisibility(false);
			}

			// Clears earlier phases before this skill registers its own result phase.
			_phaseHolder.Cleanup();
			if (skipMode || isNonCameraMotion)
			{
				BattleUIManager.Instance.GetSkillCutin().ApplyCyber2D(currentCharacterInfo.modelPartsInfo.shaderType);
				BattleUIManager.Instance.GetSkillCutin().Play(currentCharacterInfo, skill, skipMode ?  true : isNonCameraMotion );
			}

			// The soul-link scene plays before the attack motion.
			var soullinkCheerer = _SelectSoullinkCheerer(results);
			if (soullinkCheerer != null)
			{
				// 攻撃モーションの前
				yield return Utility.StartCoroutineIfExist(this, _PlaySoullinkAnimation(currentCharacterInfo, soullinkCheerer, skipMode));
			}


			// A skill the character does not own is played in skip mode.
			bool isConfusionSkill = !skill.character.IsOwnSkill(skill);

			// 攻撃モーションして(スキップしない場合)ダメージ反映待ち
			yield return Utility.StartCoroutineIfExist(
				this,
				PlaySkillAnimation(
					skill,
					beforeAlives,
					attackedTargetList,
					skipMode ? true : isConfusionSkill,
					() => { Debug.Log("PlayDamage!"); }));
			
			// シネマモードじゃないか
			if (!skipMode && !isNonCameraMotion)
			{
				_characterPanel.Show();
			}
				
			if (skipMode)
			{
				yield return new WaitForSeconds(0.6f);
			}

			var resultPhase = AttachEffectResultPhase.Setup(this);

			resultPhase.Results = results;
			resultPhase.TriggerSkill = skill;
			resultPhase.UseScreenCapture = !forcePlayMode ? !skipMode : false;
			resultPhase.IsArena = isArena;
			resultPhase.IsBigBossWave = isBigBossWave;
			resultPhase.UseScreenCapture = false;
			if (_skillAnimation != null && _skillAnimation.isNonCameraMotion)
			{
				resultPhase.TriggerSkillMotion = _skillAnimation.motion;
			}

			// Result effects are also shown without animation when the skill animation never
			// actually played.
			bool skipAnimation = skipMode;
			if (_skillAnimation != null)
			{
				skipAnimation |= !_skillAnimation.isPlayed;
			}
			
			resultPhase.Play(skipAnimation);
			_phaseHolder.Register(resultPhase);

			// The short delay and the wait for the result phase come before `_isSelecting` is
			// cleared, so the turn loop resumes only after the results are shown.
			yield return new WaitForSeconds(0.2f);
			if (resultPhase != null)
			{
				yield return resultPhase.WaitForComplete();
			}

			_isSelecting = false;

			using (LoggerManager.StartEncrypt())
			{
				BattleLogger.Log(BattleStringUtility.CreateSkillLog(
					executeInfo.turnCount,
					skill,
					true));
			}
		}

		private IEnumerator SkipAttackTurn()
		{
			yield break;
		}

		private IEnumerator FinalizeTurn(bool skipTurn)
		{
			var result = _skillManager.FinalizeTurn(currentCharacterInfo, _turnCharacters);
			if (result == null)
			{
				yield break;
			}

			if (skipTurn)
			{
				BattleCharacterModelManager.Instance.PlayCharacterMotion(
					currentCharacterInfo, SelectIdleMotion(currentCharacterInfo), 0.2f, 0f);
			}

			var resultPhase = AttachEffectResultPhase.Setup(this);
			resultPhase.Results = new Dictionary<BattleCharacterInfo, AttachEffect.AttachEffectTempResult>
			{
				{currentCharacterInfo, result}
			};
			resultPhase.UseScreenCapture = false;
			resultPhase.KeepCurrentModelPositions = true;
			resultPhase.KeepCurrentModelVisibility = true;
			resultPhase.IsArena = isArena;
			resultPhase.IsBigBossWave = isBigBossWave;
			resultPhase.Play(skipAnimations);
			_phaseHolder.Register(resultPhase);

			// Only a living actor advances its charge. When `CountUpSkillCharge` returns false,
			// the next charge skill is selected.
			if (!currentCharacterInfo.isDie)
			{
				if (!currentCharacterInfo.CountUpSkillCharge())
				{
					currentCharacterInfo.SwitchChargeSkill();
				}
			}

			// When any big boss is dead, every remaining enemy is drained to 0 HP inside a
			// checksum update scope.
			if (isBigBossWave)
			{
				// ボスバトルの場合
				// ボスを倒したら敵キャラクターの残りHPを0にする
				bool isBigBossDead =
					executeInfo.GetCharacter(c => c.isBigBoss && c.isDie).Count > 0;
				if (isBigBossDead)
				{
					using (_battleInfo.StartCheckSumUpdate())
					{
						executeInfo.GetEnemyCharacter(0, false).ForEach(e => e.Damage(e.currentHp));
					}
				}
			}
			
			_characterPanel.UpdateAllState();
		}

		private void ChargeAttackGauge(List<AttachEffect.AttachEffectTempData> tempList)
		{
			_Checksum();

			if (tempList == null) 
			{
				return;
			}

			int allowChargeValue = int.MaxValue;
			for (int i = 0; i < tempList.Count; i++)
			{
                AttachEffect.TempStatus temp = tempList[i].targetCharacter;

                int chargeTurn = BattleUtility.CalculateActionCost(temp.attackGauge, temp.mainSpeed);
				allowChargeValue = Mathf.Min(allowChargeValue, chargeTurn);
			}

			if (allowChargeValue <= 0)
			{
				return;
			}

			for (int i = 0; i < tempList.Count; i++)
			{
                AttachEffect.TempStatus temp = tempList[i].targetCharacter;
				temp.baseCharacter.ChargeAttackGauge(temp.mainSpeed * allowChargeValue);
			}
			
			_Updatesum();
		}

		private void RefreshTurnCharacters()
		{
			if (_turnCharacters == null)
			{
				_turnCharacters = new List<BattleCharacterInfo>();
			}
			else
			{
				_turnCharacters.Clear();
			}

			if (_deadCharacters == null)
			{
				_deadCharacters = new List<BattleCharacterInfo>();
			}
			else
			{
				_deadCharacters.Clear();
			}

			foreach (var c in executeInfo.characters)
			{
				if (!c.isDie)
				{
					_turnCharacters.Add(c);
				}
				else
				{
					c.RemoveNonPermanentAttachEffects();
					_deadCharacters.Add(c);
				}
			}
		}

		private void SortTurnCharactersByAttachGauge(List<AttachEffect.AttachEffectTempData> tempList)
		{
            List<AttachEffect.TempStatus> status =
                    Utility.ConvertList(tempList,
                            t =>
                            {
                                if (t.targetCharacter.baseCharacter.isDie)
                                {
                                    return null;
                                }
                                return t.targetCharacter;
                            }, true, true);
			List<AttachEffect.TempStatus> orderTemp = BattleUtility.CreateActionOrder(status, 10);
			// 可視化用データ
            _simulationActionOrder =
                    Utility.ConvertList(orderTemp,
                            s => s.baseCharacter, true, true);
		}

		private IEnumerator PlaySkillAnimation(
			BattleCharacterSkillInfo skill,
			List<BattleCharacterInfo> beforeAlives,
			List<AttachEffect.AttachEffectTempResult> targetList,
			bool skipMode = false,
			Action onDamage = null)
		{
			_skillAnimation = WeakAddComponent<BattleSkillAnimation>(gameObject);

			if (!skipMode && skill != null)
			{
				lastPlayedMotionResourceId = skill.resourceId;
			}
			else
			{
				lastPlayedMotionResourceId = string.Empty;
			}

			var attacker = BattleUtility.GetModel(skill.character);
			if (attacker == null)
			{
				// モデルを再生する対象が居ない時はここでreturn
				yield break;
			}

			// 前ターンのダメージモーションのまま再生されるかもしれないので待機する
			while (BattleCharacterModelManager.Instance.IsPlaying(
				attacker.modelIndex,
				BattleResourceManager.CharacterMotionType.DAMAGE))
			{
				yield return 0;
			}

			BattleUIManager.Instance.GetDropManager().SetVisibility(false);

			_skillAnimation.isArena = battleType == GameEnum.BattleType.ARENA;
            _skillAnimation.Play(
                skill, 
                beforeAlives, 
                targetList, 
                skipMode, 
                onDamage, 
                () => BattleManager.Instance.PlayVoice(skill.character, GameEnum.BattleVoiceScene.ATTACK));

			while (_skillAnimation.isPlay)
			{
				yield return null;
			}

			BattleUIManager.Instance.GetDropManager().SetVisibility(true);
		}

		private IEnumerator _PlaySoullinkAnimation(BattleCharacterInfo attacker, BattleCharacterInfo cheerer, bool skipMode = false)
		{
			_soullinkAnimation = WeakAddComponent<BattleSoullinkAnimation>(gameObject);

			var attackerModel = BattleUtility.GetModel(attacker);
			var cheererModel = BattleUtility.GetModel(cheerer);
			if ((attackerModel == null || cheererModel == null))
			{
				yield break;
			}

			// 前ターンのダメージモーションのまま再生されるかもしれないので待機する
			while (BattleCharacterModelManager.Instance.IsPlaying(
				attackerModel.modelIndex,
				BattleResourceManager.CharacterMotionType.DAMAGE))
			{
				yield return 0;
			}
			while (BattleCharacterModelManager.Instance.IsPlaying(
				cheererModel.modelIndex,
				BattleResourceManager.CharacterMotionType.DAMAGE))
			{
				yield return 0;
			}

			BattleUIManager.Instance.GetDropManager().SetVisibility(false);

			_soullinkAnimation.Play(
				attacker,
				cheerer,
				skipMode);

			while (_soullinkAnimation.IsPlay)
			{
				yield return null;
			}

			BattleUIManager.Instance.GetDropManager().SetVisibility(true);

			_soullinkAnimation = null;
		}

		private void OnLongWait()
		{
			Debug.Log("LongWait");
			BattleManager.Instance.PlayVoice(currentCharacterInfo, GameEnum.BattleVoiceScene.LONG_WAIT);
		}

		public BattleUICharacterPanel GetCharacterPanel()
		{
			return _characterPanel;
		}

		public void DropReward(List<BattleRewardInfo> rewards)
		{
			executeInfo.DropReward(rewards);
			BattleManager.Instance.UpdateRewardCounts(true);
		}

		public void UpdateBossDamageLabel(bool withAnimation)
		{
			var counter = BattleUIManager.Instance.GetHeaderPanel().DamageCounter;
			if (counter != null)
			{
				counter.SetDamage(executeInfo.userPlayingInfo.bossDamageSum, withAnimation);
			}
		}

		public void FadeOutAllyCharacters(int playerIndex)
		{
			var characterPanel = BattleUIManager.Instance.GetCharacterPanel();
			var characters = executeInfo.GetAllyCharacter(playerIndex);

			foreach (var c in characters)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(c);
				if (model != null)
				{
					DalnomexCommonAnimation.CommonTransition.CharacterFadeOut(model).Play();
				}

				var bui = characterPanel.GetUICharacter(c.index);
				if (bui != null)
				{
					bui.StopIdleEffects();
				}
			}

			// 表示を消す
			characterPanel.SelectingEffector.HideSelection();
			BattleUIManager.Instance.GetCharacterPanel().Hide();
		}

		public void FadeInAllyCharacters(int playerIndex)
		{
			var characterPanel = BattleUIManager.Instance.GetCharacterPanel();
			var characters = executeInfo.GetAllyCharacter(playerIndex);

			foreach (var c in characters)
			{
				if (c.isDie)
				{
					continue;
				}
				
				var model = BattleCharacterModelManager.Instance.GetModel(c);
				if (model != null)
				{
					DalnomexCommonAnimation.CommonTransition.CharacterFadeIn(model).Play();
				}

				var bui = characterPanel.GetUICharacter(c.index);
				if (bui != null)
				{
					bui.RefreshIdleEffects();
				}
			}

			// 表示を戻す
			characterPanel.SelectingEffector.ShowSelection(currentCharacterInfo);
			BattleUIManager.Instance.GetCharacterPanel().Show();
		}

		public void PrewarmIdleMotion(BattleBigBossModeInfo mode)
		{
			// 移行後の状態に移すのでステータスはコピー
			var newBossChara = Utility.GetSafe(executeInfo.GetCharacter(c => c.index == mode.statusIndex, true), 0);

			// prewarm
			BattleCharacterModelManager.Instance.SetCharacterActive(newBossChara, true);
			BattleCharacterModelManager.Instance.PlayCharacterMotion(newBossChara, this.SelectIdleMotion(newBossChara), 0f, 0);
			BattleCharacterModelManager.Instance.SetCharacterTransform(
				newBossChara,
				Vector3.one * 3000f,
				Quaternion.identity
			);
		}

		private IEnumerator _OnTurnEnd()
		{
			if (onTurnEnd == null) yield break;

			bool onComplete = false;
			InvocationHelper.InvokeSafe(
				onTurnEnd,
				success => onComplete = true);

			yield return new WaitUntil(() => onComplete);
		}

		private bool IsTutorial
		{
			get { return BattleManager.Instance.isTutorial; }
		}

		private void PlayTutorial()
		{
			_battleTutorial = WeakAddComponent<BattleTutorial>(gameObject);
			_battleTutorial.InitTutorialProgress();

			if (IsFirstWave())
			{
				Utility.StartCoroutineIfExist(this, _battleTutorial.WaveOneTutorialCoroutine());
			}
			else
			{
				Utility.StartCoroutineIfExist(this, _battleTutorial.WaveTwoTutorialCoroutine());
			}
		}

		private BattleCharacterInfo ExecuteTutorialSoulLink(
			Dictionary<BattleCharacterInfo, AttachEffect.AttachEffectTempResult> results)
		{
			var isSoulLink = !IsFirstWave() &&
			                 _battleTutorial.InGameTutorialProgress == GameEnum.TutorialProgress.CHECK_POINT_1;
			if (isSoulLink)
			{
				// 敵の攻撃連撃数の成功回数を、必ずクリティカルになるバランスに調整
				if (results != null)
				{
					foreach (var result in results.Values)
					{
						if (result == null)
						{
							continue;
						}

						if (result.isAttacked)
						{
							result.attackNormalHitCount = 0;
							result.attackMissHitCount = 0;
							result.attackCriticalHitCount = 1;
						}
					}
				}

				// 先頭のキャラクターに精霊の力を与えられる
				return executeInfo
					.GetAllyCharacter(currentCharacterInfo.playerIndex)[0];
			}

			// 自分のキャラクターの攻撃時には必ずクリティカル誓約発動
			if (results != null)
			{
				foreach (var result in results.Values)
				{
					if (result == null)
					{
						continue;
					}

					if (result.hasCritical)
					{
						result.attackNormalHitCount = 1;
						result.attackCriticalHitCount = 0;
					}
				}
			}

			return null;
		}

		private void _Checksum()
		{
			if (_battleInfo != null)
			{
				_battleInfo.CheckSum();
			}
		}

		private void _Updatesum()
		{
			if (_battleInfo != null)
			{
				_battleInfo.UpdateCheckSum();
			}
		}
	}
}
