/*
 * When useAdditiveLoop is set, fades the weight of the "Additive" layer from 0 to 1 over
 * _additiveLoopTime seconds, starting once the state is that close to its end. OnStateEnter resets
 * the weight to 0 on each entry.
 */
using UnityEngine;

public class AnimatorClipPlayerCustomState : StateMachineBehaviour
{
	public bool useAdditiveLoop {
		get;
		set;
	}

	private int _additiveLayer;
	private bool _isAdditiveLoop;
	private float _weight;
	private float _additiveLoopTime = 0.5f;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_additiveLayer = animator.GetLayerIndex("Additive");
		_isAdditiveLoop = false;
		_weight = 0f;
		animator.SetLayerWeight(_additiveLayer, _weight);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Threshold in normalized time: for a 2-second state, (2 - 0.5) / 2 = 0.75, so the fade
		// begins after 75% of the state.
		if (useAdditiveLoop && !_isAdditiveLoop && (stateInfo.length - _additiveLoopTime) / stateInfo.length < stateInfo.normalizedTime) {
			_isAdditiveLoop = true;
		}
		// Index 0 is the base layer and is never faded.
		if (_isAdditiveLoop && (_additiveLayer != 0)) {
			// Adds deltaTime/0.5 each frame, reaching 1 after about 0.5 s, and is clamped at 1.
			_weight += Time.deltaTime / _additiveLoopTime;
			if (_weight > 1f) {
				_weight = 1f;
				_isAdditiveLoop = false;
			}
			animator.SetLayerWeight(_additiveLayer, _weight);
		}
	}
}
