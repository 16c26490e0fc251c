/*
 * Keeps attach-effect-result phases and boss-finish phases referenced in two FIFO queues until
 * they end, so callers need not hold them. Register adds a phase, plus its BossFinish if it has
 * one. Each keepWaiting poll drops finished entries from the front of both queues and keeps
 * waiting while either queue has items. WaitForBossFinish waits on the boss queue alone. Only the
 * front of each queue is examined, so a finished entry behind an unfinished one stays until every
 * entry ahead of it is removed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>フェーズ管理者</summary>
/// <description>
/// 参照解放の面倒くさそうなものを扱う場合に使用。
/// 例えばBossFinishPhaseを生成した場合は呼び出し元で保持している必要があるが、
/// byBarrierナシでダメージ処理を行う場合など保持できない場合があるので、
/// このクラス内に格納する。
/// </description>
public class PhaseHolder : CustomYieldInstruction
{
    /// <summary>attachEffectResult系統のフェイズキュー</summary>
    private readonly Queue<Game.AttachEffectResultPhase> _attachEffectResultPhaseQueue = new Queue<Game.AttachEffectResultPhase>();
    /// <summary>bossFinish系統のフェイズキュー</summary>
    private readonly Queue<Game.BossFinishPhase> _bossFinishQueue = new Queue<Game.BossFinishPhase>();

    #region CustomYieldInstruction

    /// <summary>全フェイズ終了まで待機する</summary>
    public override bool keepWaiting
    {
        // Every poll prunes both queues before checking them, so the yield ends on the first frame
        // after both become empty.
        get
        {
            // 更新
            _Update();

            // attachEffectResult
            if (_attachEffectResultPhaseQueue.Count > 0)
            {
                return true;
            }

            // bossFinish
            if (HasBossFinish)
            {
                return true;
            }

            return false;
        }
    }

    #endregion

    #region Public Member Function

    public bool HasBossFinish
    {
        get { return _bossFinishQueue.Count > 0; }
    }

    public CustomYieldInstruction WaitForBossFinish()
    {
        // Each call returns a new WaitWhile that shares the same boss queue. It prunes that queue
        // on every check and ignores the attach-effect-result queue.
        return new WaitWhile(() =>
        {
            // 更新
            _UpdateBossFinishPhase();

            return HasBossFinish;
        });
    }

    /// <summary>フェイズ登録</summary>
    public void Register(Game.AttachEffectResultPhase phase)
    {
        // Null phases are ignored, so the queue never holds a null entry from this method.
        if (phase == null)
        {
            return;
        }

        _attachEffectResultPhaseQueue.Enqueue(phase);

        // アタフェ系はbossFinishも含む 
        if (phase.BossFinish != null)
        {
            // The boss finish goes into its own queue, so it can still be waited on after its
            // parent phase has left the first queue.
            _bossFinishQueue.Enqueue(phase.BossFinish);
        }
    }

    /// <summary>フェイズ破棄を全て解除</summary>
    public void UnregisterAll()
    {
        // The queues are only emptied. Nothing is stopped, so phases still running carry on
        // unreferenced by this holder.
        _attachEffectResultPhaseQueue.Clear();
        _bossFinishQueue.Clear();
    }

    public void Cleanup()
    {
        // Iterates a snapshot array, and the queue itself is not changed. Phases stay queued after
        // their camera focus is stopped.
        foreach (var phase in _attachEffectResultPhaseQueue.ToArray())
        {
            // This is a plain reference check, so it skips only entries that are really null.
            if (ReferenceEquals(phase, null))
            {
                continue;
            }

            phase.StopCameraFocus();
        }
    }

    #endregion

    #region Private Member Function

    /// <summary>更新</summary>
    private void _Update()
    {
        // attachEffectResult
        _UpdateAttachEffectResultPhase();

        // bossFinish
        _UpdateBossFinishPhase();
    }

    /// <summary>カメラフォーカスフェイズ更新</summary>
    private void _UpdateAttachEffectResultPhase()
    {
        // A phase is removed once its IsPlaying is false. Removal stops at the first phase that is
        // still playing.
        while (_attachEffectResultPhaseQueue.Count > 0 && !_attachEffectResultPhaseQueue.Peek().IsPlaying)
        {
            // 削除
            _attachEffectResultPhaseQueue.Dequeue();
        }
    }

    /// <summary>ボス撃破フェイズ更新</summary>
    private void _UpdateBossFinishPhase()
    {
        // A boss phase is removed only when the front entry compares equal to null. Entries behind
        // a non-null front stay in the queue.
        while (_bossFinishQueue.Count > 0 && _bossFinishQueue.Peek() == null)
        {
            // 削除
            _bossFinishQueue.Dequeue();
        }
    }

    #endregion
}
