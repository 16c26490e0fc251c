/*
 * Battle player driven by the AI: it registers no UI input and, when asked to select, issues the
 * skill and target held in aiResult. OnStartWave records whether the wave is a big boss wave.
 * OnSelect later reads that flag to decide whether to show the enemy's skill on the main panel.
 */
namespace Game
{
	public class BattleComputerPlayer : BattlePlayerBase
	{
		//--------------------------------------------------
		// private Member
		//--------------------------------------------------
		private const float _SKIP_ANIMATION_DELAY = 0.4F;
		private const float _PLAY_ANIMATION_DELAY = 1.2F;

		private bool _isBigBossWave;

		//--------------------------------------------------
		// methods
		//--------------------------------------------------
		public override void OnInitialize() { }

		public override void OnStartWave(BattleWave wave)
		{
			_isBigBossWave = (wave != null) && wave.isBigBossWave;
		}

		public override void RegisterUIInput(BattleWave wave)
		{
			// ない
		}

		protected override void OnSelect(BattleCharacterInfo character)
		{
			TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetCharacterPanel().SetDisableActiveMode();
			UnityEngine.Debug.Log("ComputerSelect");
			// In auto mode the command is issued at once, with no presentation. Otherwise the
			// header is hidden, the enemy's skill is shown unless this is a big boss wave, and the
			// command follows after a delay. The delay is 0.4 s when attack animations are skipped
			// and 1.2 s otherwise.
			if (TalsaRa.MonoBehaviourExtendSingleton<BattleManager>.Instance.isAuto)
			{
				// スキップ時は演出なしです
				OnSelectTarget();
			}
			else
			{
				TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().HideHeader();

				float delay = TalsaRa.MonoBehaviourExtendSingleton<BattleManager>.Instance.skipAttackAnimations ? _SKIP_ANIMATION_DELAY : _PLAY_ANIMATION_DELAY;

				if (_isBigBossWave == false)
				{
					TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetMainPanel().PlayEnemy(character, aiResult.skillIndex);
				}

				TalsaRa.DelayCaller.DelayCall(this, delay, OnSelectTarget);
			}
		}

		private void OnSelectTarget()
		{
			// aiResult is read at call time, so the delayed call uses whatever aiResult holds when
			// it fires.
			SelectCommand(aiResult.skillIndex, aiResult.targetIndex);
		}
	}
}
