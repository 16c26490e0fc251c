/*
 * Base class for phases that fire skills once at the start of battle. Execute starts a coroutine
 * that checks the arguments and the timing, runs the subclass's _OnExecuteSkills to the end, then
 * tears down. Every exit path goes through _TearDown. That method passes the reason to _OnTearDown
 * before destroying the component, so subclasses can react whether the skills ran or not.
 */
namespace Game
{
	using TalsaRa;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// 1回だけ発動するスキルを管理するフェーズ
	/// </summary>
	public abstract class OneShotSkillPhaseBase : MonoBehaviourExtend
	{
		protected enum TearDownReason
		{
			UNKNOWN,
			INVALID_ARGUMENTS,
			INVALID_TIMING,
			COMPLETED,
		}

		public YieldInstruction Execute (BattleWave wave, BattleSkillManager skillManager
			, bool isUser, ICollection<BattleCharacterInfo> characters)
		{
			return StartCoroutine (_ExecuteSkills (wave, skillManager, isUser, characters));
		}

		protected abstract IEnumerator _OnExecuteSkills (BattleWave wave, BattleSkillManager skillManager
			, bool isUser, ICollection<BattleCharacterInfo> characters);

		protected virtual void _OnTearDown (TearDownReason reason
			, BattleWave wave, bool isUser, ICollection<BattleCharacterInfo> characters)
		{
		}

		private IEnumerator _ExecuteSkills (BattleWave wave, BattleSkillManager skillManager
			, bool isUser, ICollection<BattleCharacterInfo> characters)
		{
			var isInvalidArguments = wave == null || skillManager == null || characters == null;
			if (isInvalidArguments) {
				Debug.LogError (
					string.Format ("(wave == {0}) || (skillManager == {1}) || (characters == {2})", wave, skillManager, characters)
				);
				_TearDown (TearDownReason.INVALID_ARGUMENTS, wave, isUser, characters);
				yield break;
			}

			if (!_IsValidTiming (isUser, wave.IsFirstWave (), wave.IsPreStartTurn ())) {
				_TearDown (TearDownReason.INVALID_TIMING, wave, isUser, characters);
				yield break;
			}

			var skillCoroutine = _OnExecuteSkills (wave, skillManager, isUser, characters);
			// The subclass enumerator is stepped by hand, one frame per step. Values it yields are
			// not handed to Unity, so yielding a wait instruction there does not delay anything.
			while (skillCoroutine.MoveNext ()) {
				yield return 0;
			}
			_TearDown (TearDownReason.COMPLETED, wave, isUser, characters);
		}

		private void _TearDown (TearDownReason reason
			, BattleWave wave, bool isUser, ICollection<BattleCharacterInfo> characters)
		{
			_OnTearDown (reason, wave, isUser, characters);
			Destroy (this);
		}

		/// <summary>
		/// Example: an enemy phase in a later wave still passes on the pre-start turn, while a user
		/// phase there fails.
		/// </summary>
		private bool _IsValidTiming (bool isUser, bool isFirstWave, bool isPreStartTurn)
		{
			// 開始ターンではない場合は発動出来ない
			if (!isPreStartTurn) {
				return false;
			}
			// プレイヤー発動の1ウェーブ目以外は発動出来ない
			if (isUser && !isFirstWave) {
				return false;
			}
			return true;
		}

	}
}
