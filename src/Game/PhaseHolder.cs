/*
 * Yield instruction that holds queued result phases and their boss-finish phases, and keeps a
 * coroutine waiting while either queue is non-empty. Each poll of keepWaiting first drops finished
 * result phases from the front, and boss-finish phases that Unity reports as destroyed.
 * BossFinishPhase destroys itself when done, which is how that queue drains. WaitForBossFinish
 * waits on the boss queue alone.
 */
namespace Game
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Phaseを保持し、参照を切らさないようにするだけのクラス
	/// </summary>
	public class PhaseHolder : CustomYieldInstruction
	{
		private readonly Queue<AttachEffectResultPhase> _attachEffectResultPhaseQueue = new Queue<AttachEffectResultPhase> ();
		private readonly Queue<BossFinishPhase> _bossFinishQueue = new Queue<BossFinishPhase> ();

		public override bool keepWaiting {
			get {
				_Update ();
				if (_attachEffectResultPhaseQueue.Count > 0) {
					return true;
				}
				if (HasBossFinish) {
					return true;
				}
				return false;
			}
		}

		public bool HasBossFinish {
			get {
				return _bossFinishQueue.Count > 0;
			}
		}

		public CustomYieldInstruction WaitForBossFinish ()
		{
			return new WaitWhile (() => {
				_UpdateBossFinishPhase ();
				return HasBossFinish;
			});
		}

		public void Register (AttachEffectResultPhase phase)
		{
			if (phase == null) {
				return;
			}
			_attachEffectResultPhaseQueue.Enqueue (phase);
			if (phase.BossFinish != null) {
				// A boss-finish phase is queued only when the result phase has one.
				_bossFinishQueue.Enqueue (phase.BossFinish);
			}
		}

		public void UnregisterAll ()
		{
			_attachEffectResultPhaseQueue.Clear ();
			_bossFinishQueue.Clear ();
		}

		public void Cleanup ()
		{
			var phaseArray = _attachEffectResultPhaseQueue.ToArray ();
			foreach (var phase in phaseArray) {
				if (ReferenceEquals (phase, null)) {
					continue;
				}
				phase.StopCameraFocus ();
			}
		}

		private void _Update ()
		{
			_UpdateAttachEffectResultPhase ();
			_UpdateBossFinishPhase ();
		}

		private void _UpdateAttachEffectResultPhase ()
		{
			// Only the front is checked, so a finished phase behind one that is still playing
			// stays queued until everything ahead of it ends.
			while (_attachEffectResultPhaseQueue.Count > 0 && !_attachEffectResultPhaseQueue.Peek ().IsPlaying) {
				_attachEffectResultPhaseQueue.Dequeue ();
			}
		}

		private void _UpdateBossFinishPhase ()
		{
			// Unity's overloaded == treats a destroyed component as null, so a destroyed
			// BossFinishPhase leaves the queue here.
			while (_bossFinishQueue.Count > 0 && _bossFinishQueue.Peek () == null) {
				_bossFinishQueue.Dequeue ();
			}
		}
	}
}
