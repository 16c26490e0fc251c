using System;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Game
{
	/// <summary> アニメーターの状態遷移を拾って処理するやつです。 </summary>
	public class AnimatorStateHandler : StateMachineBehaviour
	{	/// <summary> ステートに入ったときのコールバックです。 </summary>
		/// <summary>
		/// Keyed by state hash; a state matches either by its short name hash or by its full path
		/// hash, and registering the same hash again replaces the earlier callback.
		/// </summary>
		public readonly Dictionary<int, Action<Animator, AnimatorStateInfo, int>> _stateEnterCallbacks
				 = new Dictionary<int, Action<Animator, AnimatorStateInfo, int>>();
		/// <summary> ステートから出たときのコールバックです。 </summary>
		public readonly Dictionary<int, Action<Animator, AnimatorStateInfo, int>> _stateExitCallbacks
				 = new Dictionary<int, Action<Animator, AnimatorStateInfo, int>>();

		/// <summary> ステートに入ったときのコールバックを登録します。 </summary>
		/// <param name="stateHash"> Animatorステートのハッシュ。1～3階層は1ハッシュにつき1ステート、それより更下層はハッシュ単位となるようです。 </param>
		/// <param name="callback"> コールバック。<p/>実行されるのは「ステート開始時」なので、animation時間の0秒時点、
		/// ブレンドタイムをそのステート側で持っていた場合、ブレンドの終了時間。 </param>
		public void RegisterStateEnterCallback(int stateHash, Action<Animator, AnimatorStateInfo, int> callback)
		{
			// The callback is wrapped so a null callback can still be stored and invoked without a
			// null check at dispatch time.
			_stateEnterCallbacks[stateHash] = (animator, stateInfo, layer) => callback.InvokeSafe(animator, stateInfo, layer);
		}
		/// <summary> ステートに入ったときのコールバックを解除します。 </summary>
		/// <param name="stateHash"> Animatorステートのハッシュ。1～3階層は1ハッシュにつき1ステート、それより更下層はハッシュ単位となるようです。 </param>
		public void UnregisterStateEnterCallback(int stateHash)
		{
			_stateEnterCallbacks.Remove(stateHash);
		}

		/// <summary> ステートから出たときのコールバックを登録します。 </summary>
		/// <param name="stateHash"> Animatorステートのハッシュ。1～3階層は1ハッシュにつき1ステート、それより更下層はハッシュ単位となるようです。 </param>
		/// <param name="callback"> コールバック。<p/>実行されるのは「ステート完了時」なので、animation時間全てが消化される時間近傍、
		/// ブレンドタイムをそのステート側で持っていた場合、ブレンドの開始時間。 </param>
		public void RegisterStateExitCallback(int stateHash, Action<Animator, AnimatorStateInfo, int> callback)
		{
			_stateExitCallbacks[stateHash] = (animator, stateInfo, layer) => callback.InvokeSafe(animator, stateInfo, layer);
		}
		/// <summary> ステートから出たときのコールバックを解除します。 </summary>
		/// <param name="stateHash"> Animatorステートのハッシュ。1～3階層は1ハッシュにつき1ステート、それより更下層はハッシュ単位となるようです。 </param>
		public void UnregisterStateExitCallback(int stateHash)
		{
			_stateExitCallbacks.Remove(stateHash);
		}

		/// <summary> ステート更新のフック。 </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Unity calls this when a state this behaviour is attached to is entered, once per
			// layer that reaches it.
			_OnState(_stateEnterCallbacks, animator, stateInfo, layerIndex);
		}
		/// <summary> ステート更新のフック。 </summary>
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			_OnState(_stateExitCallbacks, animator, stateInfo, layerIndex);
		}
		
		/// <summary> ステート開始終了の時の処理。 </summary>
		/// <param name="callbacks"> 呼ぶべきコールバック一覧。 </param>
		private void _OnState(Dictionary<int, Action<Animator, AnimatorStateInfo, int>> callbacks,
				 Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{	// まず短いハッシュに対応したコールバックがあれば呼ぶ。
			Action<Animator, AnimatorStateInfo, int> callback;
			// Short name hash is tried first, so when a short hash and a full path hash are both
			// registered for the same state, only the short one runs.
			if (callbacks.TryGetValue(stateInfo.shortNameHash, out callback))
			{
				callback.InvokeSafe(animator, stateInfo, layerIndex);
				// Return after the first match so at most one callback fires per transition.
				return;
			}
			// 無ければ代わりにフルパスのがあれば呼ぶ。
			if (callbacks.TryGetValue(stateInfo.fullPathHash, out callback))
			{
				callback.InvokeSafe(animator, stateInfo, layerIndex);
				return;
			}
		}
	}
}
