/*
 * Lets outside code attach enter and exit callbacks to animator states without putting that logic
 * into the state machine. Register methods store a wrapper delegate in one of two dictionaries
 * keyed by state hash. When Unity calls OnStateEnter or OnStateExit, both go through _OnState,
 * which looks up the entry for the state that fired and invokes it. The dictionaries are public
 * readonly fields, so other code can read or change the registrations directly as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>アニメーションのステート監視</summary>
/// <description>
/// 監視するステーとにイベントを親から登録できるようにするクラス。
/// 特定の処理のために監視したいという処理をステートマシンへ移管にしない。
/// </description>
public class AnimatorStateHandler : StateMachineBehaviour
{
    /// <summary>ステートヒット時のコールバック辞書</summary>
    public readonly Dictionary<int, Action<Animator, AnimatorStateInfo, int>> _stateEnterCallbacks = new Dictionary<int, Action<Animator, AnimatorStateInfo, int>>();
    /// <summary>ステートが外れた時のコールバック辞書</summary>
    public readonly Dictionary<int, Action<Animator, AnimatorStateInfo, int>> _stateExitCallbacks = new Dictionary<int, Action<Animator, AnimatorStateInfo, int>>();

    /// <summary>ステートが入った時のコールバックを登録</summary>
    /// <remarks>stateHashは事前にAnimator.StringToHashで生成しておく</remarks>
    /// <param name="stateHash">StringToHashで生成したハッシュ値</param>
    /// <param name="callback">ステートが入った時のコールバック</param>
    public void RegisterStateEnterCallback(int stateHash, Action<Animator, AnimatorStateInfo, int> callback)
    {
        // Only one callback is kept per hash, so registering the same hash again replaces the
        // earlier one. The stored value is a new lambda that calls callback through InvokeSafe, so
        // the dictionary never holds a null delegate even when callback is null.
        _stateEnterCallbacks[stateHash] = (animator, stateInfo, layer) => callback.InvokeSafe(animator, stateInfo, layer);
    }
    /// <summary>ステートが入った時のコールバックを登録解除</summary>
    /// <remarks>stateHashは事前にAnimator.StringToHashで生成しておく</remarks>
    /// <param name="stateHash">StringToHashで生成したハッシュ値</param>
    public void UnregisterStateEnterCallback(int stateHash)
    {
        // Removing a hash that was never registered does nothing.
        _stateEnterCallbacks.Remove(stateHash);
    }

    /// <summary>ステートが外れた時のコールバックを登録</summary>
    /// <remarks>stateHashは事前にAnimator.StringToHashで生成しておく</remarks>
    /// <param name="stateHash">StringToHashで生成したハッシュ値</param>
    /// <param name="callback">ステートが外れた時のコールバック</param>
    public void RegisterStateExitCallback(int stateHash, Action<Animator, AnimatorStateInfo, int> callback)
    {
        _stateExitCallbacks[stateHash] = (animator, stateInfo, layer) => callback.InvokeSafe(animator, stateInfo, layer);
    }
    /// <summary>ステートが外れた時のコールバックを登録解除</summary>
    /// <remarks>stateHashは事前にAnimator.StringToHashで生成しておく</remarks>
    /// <param name="stateHash">StringToHashで生成したハッシュ値</param>
    public void UnregisterStateExitCallback(int stateHash)
    {
        _stateExitCallbacks.Remove(stateHash);
    }

    #region StateMachineBehaviour

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _OnState(_stateEnterCallbacks, animator, stateInfo, layerIndex);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _OnState(_stateExitCallbacks, animator, stateInfo, layerIndex);
    }

    #endregion

    private void _OnState(Dictionary<int, Action<Animator, AnimatorStateInfo, int>> callbacks, Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Action<Animator, AnimatorStateInfo, int> callback;
        // The short name hash is tried first, and the full path hash only when the short name has
        // no entry. If a state has entries under both hashes, only the short-name callback runs
        // for that event.
        if (callbacks.TryGetValue(stateInfo.shortNameHash, out callback) || callbacks.TryGetValue(stateInfo.fullPathHash, out callback))
        {
            callback.InvokeSafe(animator, stateInfo, layerIndex);
        }
    }
}
