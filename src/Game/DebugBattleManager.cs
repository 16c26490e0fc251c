/*
 * Scene singleton holding inspector switches for debugging battles: pause points, damage, attach
 * and speciality modes, an enemy attribute override, quitting on API success and an on-screen time
 * readout. TryAbortOnApiSuccess quits and throws when its flag is set. Update calls
 * ForceOverrideEnemyAttribute every frame when autoOverrideEnemyAttribute is on. OnGUI shows time
 * values when displayTimeScale is on. OverrideAttachResult returns the result it is given.
 */
namespace Game
{
	using System.Diagnostics;
	using System.Runtime.Serialization;

	using TalsaRa;

	using Game.AttachEffect;

	using UnityEngine;

	public class DebugBattleManager : MonoBehaviourExtendSingleton<DebugBattleManager>
	{
		/// <summary>
		/// Serializable exception with the four usual constructors, including the SerializationInfo
		/// one. TryAbortOnApiSuccess throws it.
		/// </summary>
		[System.Serializable]
		public class DebugException : System.Exception
		{
			public DebugException() { }

			public DebugException(string message) : base(message) { }

			public DebugException(SerializationInfo info, StreamingContext context) : base(info, context) { }

			public DebugException(string message, System.Exception innerException) : base(message, innerException) { }
		}

		/// <summary>
		/// In each of the three mode enums NORMAL comes first and equals 0, the default of an unset
		/// field, so a new component starts in NORMAL for every mode.
		/// </summary>
		public enum DamageMode
		{
			NORMAL,
			MAX,
			ONE,
		}

		public enum AttachProbability
		{
			NORMAL,
			FORCE_SUCCESS,
			FORCE_MISS,
		}

		public enum SpecialityMode
		{
			NORMAL,
			MINUS,
			PLUS,
		}

		private BattleInfo		_battleInfo;

		public bool				pauseOnAction;
		public bool				pauseOnTurnEnd;
		public bool				dumpCalculateLog;
		public bool				dumpStatusOnTurnStart;

		public bool				forceCritical;
		public DamageMode		userActionDamageMode;
		public DamageMode		enemyActionDamageMode;

		public AttachProbability	userActionProbability;
		public AttachProbability	enemyActionProbability;

		public SpecialityMode	userAttributeSpecialityMode;
		public SpecialityMode	enemyAttributeSpecialityMode;
		public SpecialityMode	userAilmentSpecialityMode;
		public SpecialityMode	enemyAilmentSpecialityMode;

		public GameEnum.Attribute overrideEnemyAttribute;
		public bool				autoOverrideEnemyAttribute;

		public bool				abortOnApiSuccess;
		public bool				displayTimeScale;

		public bool				forceBigBossMode;

		/// <summary>
		/// These return null instead of throwing when no battle info is held.
		/// </summary>
		private BattleExecuteInfo _executeInfo { get { return _battleInfo == null ? null : _battleInfo.executeInfo; } }
		private BattleFixedInfo _fixedInfo { get { return _battleInfo == null ? null : _battleInfo.fixedInfo; } }

		public static void WeakInitialize(BattleInfo battleInfo)
		{
		}

		/// <summary>
		/// With Conditional, calls to this are dropped from builds that do not define DALNOMEX_DEBUG.
		/// </summary>
		[Conditional("DALNOMEX_DEBUG")]
		public void TryAbortOnApiSuccess()
		{
			if (!abortOnApiSuccess)
			{
				return;
			}

			// In the editor Application.Quit has no effect and returns, so the throw below is what
			// stops the calling code from going on.
			Application.Quit();

			throw new DebugException("TryAbortOnApiSuccess");
		}

		public void DumpExecuteData()
		{
		}

		public void DumpFixedData()
		{
		}

		public void ClearAndRestart()
		{
		}

		public void ForceLose()
		{
		}

		public void ForceDraw()
		{
		}

		public void Pause()
		{
		}

		void Update()
		{
			if (autoOverrideEnemyAttribute)
			{
				ForceOverrideEnemyAttribute();
			}
		}

		/// <summary>
		/// OnGUI can run several times per frame. The deltaTime shown is already scaled by
		/// timeScale.
		/// </summary>
		void OnGUI()
		{
			if (displayTimeScale)
			{
				GUILayout.Label("TimeScale: " + Time.timeScale);
				GUILayout.Label("DeltaTime: " + Time.deltaTime);
			}
		}

		public void ForceOverrideEnemyAttribute()
		{
		}

		/// <summary>
		/// Hands back originalResult, so callers get the same outcome as without this hook.
		/// </summary>
		public bool OverrideAttachResult(bool originalResult, AttachEffectTempData temp)
		{
			return originalResult;
		}

		public void OverrideAttributeSpeciality(TempStatus status)
		{
		}

		public void OverrideAilmentSpeciality(TempStatus status)
		{
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Drops the reference to the battle info when the manager is destroyed.
			_battleInfo = null;
		}

		protected override void OnAwake()
		{
			base.OnAwake();
		}
	}
}
