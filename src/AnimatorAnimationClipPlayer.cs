/*
 * Plays any AnimationClip on a dedicated Animator layer by writing it into an
 * AnimatorOverrideController. It alternates between two clip states, so the previous clip stays in
 * its own state while the next one is assigned. Play and CrossFade advance the state index, set
 * the override, rebind, then start that state with the layer weight at 1. Stop sends the layer to
 * the idle state at weight 0. _overrideClips mirrors what was assigned, so Update can notice clips
 * that Unity has destroyed and restore the original clips. Pause and Resume share _speed and
 * _isPaused.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorAnimationClipPlayer : MonoBehaviour
{
	public static readonly string LAYER_CLIP = "Clip Layer";
	public static readonly string[] STATE_CLIP = { "Clip0", "Clip1" };
	public static readonly string STATE_IDLE = "Idle";
        
	private Animator _animator;
	private AnimatorOverrideController _controller;
	private int _layer;
	private int[] _stateIds;
	private int _stateIdleId;
	/// <summary>
	/// Starts at 1 so the first UpdateControllerClip wraps it to 0, making Clip0 the first state
	/// used.
	/// </summary>
	private int _currentState = 1;
	private float _speed;
	private bool _isPaused;
	private AnimationClip[] _overrideClips;

	private AnimatorOverrideController controller {
		get {
			// Fetched lazily from the Animator; if it is not an AnimatorOverrideController, every
			// access logs the error and returns null, because nothing gets cached.
			if (_controller == null) {
				_controller = _animator.runtimeAnimatorController as AnimatorOverrideController;
				if (_controller == null) {
					Debug.LogError("AnimationClipPlayer: Controller not found.");
					return null;
				}
			}
			return _controller;
		}
	}

	void Awake()
	{
		_animator = GetComponent<Animator>();
		_layer = _animator.GetLayerIndex(LAYER_CLIP);
		_stateIds = new int[] {
			Animator.StringToHash(STATE_CLIP[0]),
			Animator.StringToHash(STATE_CLIP[1]),
		};
		_stateIdleId = Animator.StringToHash(STATE_IDLE);
		// One slot per clip state, indexed the same way as _stateIds.
		_overrideClips = new AnimationClip[_stateIds.Length];
	}

	private bool ResetNullClip()
	{
		bool isChanged = false;
                
		for (int i = 0; i < _overrideClips.Length; i++) {
			// A destroyed UnityEngine.Object compares equal to null through Unity's overloaded ==
			// while the reference itself is still non-null, so this picks out clips destroyed
			// after assignment; clearing the slot makes each one report only once.
			if ((_overrideClips[i] == null) && (!object.ReferenceEquals(_overrideClips[i], null))) {
				_overrideClips[i] = null;
				isChanged = true;
			}
		}
		if (isChanged) {
			var overrides = controller.clips;
			for (int i = 0; i < overrides.Length; i++) {
				// Any slot emptied by a destroyed clip falls back to its original clip; the edited
				// array is assigned back so the controller picks up the change.
				if (overrides[i].overrideClip == null) {
					overrides[i].overrideClip = overrides[i].originalClip;
				}
			}
			controller.clips = overrides;
		}
                
		return isChanged;
	}

	private void UpdateControllerClip(AnimationClip clip)
	{
		// Toggles 0→1→0; after state 0 the new clip goes into Clip1 and the previous clip stays in
		// Clip0.
		_currentState = (_currentState + 1) % 2;
		// The override is keyed by the same string as the state name.
		controller[STATE_CLIP[_currentState]] = clip;
		_overrideClips[_currentState] = clip;
		// 再構築してステートのリセット
		_animator.Rebind();
	}
        

	public void Play(AnimationClip clip)
	{
		Play(clip, 0f);
	}

	public void Play(AnimationClip clip, float normalizedTime)
	{
		ResetNullClip();
		UpdateControllerClip(clip);
		// normalizedTime 0 starts the clip from its beginning.
		_animator.Play(_stateIds[_currentState], _layer, normalizedTime);
		// A weight of 1 is what IsPlay reads as an active layer.
		_animator.SetLayerWeight(_layer, 1f);
	}

	// Clipが破棄された場合に再構築
	void Update() {
		// Reads normalized time before Rebind resets the state, then replays the same state from
		// that point, so restoring a clip keeps the playback position.
		if (ResetNullClip()) {
			float normalizedTime = _animator.GetCurrentAnimatorStateInfo(_layer).normalizedTime;
			_animator.Rebind();
			_animator.Play(_stateIds[_currentState], _layer, normalizedTime);
		}
	}

	public void CrossFade(AnimationClip clip, float transitionDuration)
	{
		CrossFade(clip, transitionDuration, 0f);
	}

	public void CrossFade(AnimationClip clip, float transitionDuration, float normalizedTime)
	{
		ResetNullClip();
		UpdateControllerClip(clip);
		_animator.CrossFade(_stateIds[_currentState], transitionDuration, _layer, normalizedTime);
		_animator.SetLayerWeight(_layer, 1f);
	}

	public void Seek(float time)
	{
		ResetNullClip();
		var clip = controller[STATE_CLIP[_currentState]];
		// Converts seconds to normalized time and clamps it to 0–1; e.g. time 3 on a 2-second clip
		// gives 1.5, clamped to 1, the end.
		var normalizedTime = Mathf.Clamp01(time / clip.length);
		_animator.Play(_stateIds[_currentState], _layer, normalizedTime);
	}
        

	public float GetNormalizedTime()
	{
		// Returns 0 whenever the layer is off or sits in a non-clip state.
		if (IsPlay()) {
			return _animator.GetCurrentAnimatorStateInfo(_layer).normalizedTime;
		} else {
			return 0f;
		}
	}

	public void Pause()
	{
		if (_isPaused) {
			return;
		}
		// The speed is saved before it is zeroed so Resume can restore it; the _isPaused guard
		// stops a second Pause from overwriting the saved value with 0.
		_speed = _animator.speed;
		_animator.speed = 0f;
		_isPaused = true;
	}

	public void Resume()
	{
		if (!_isPaused) {
			return;
		}
		_animator.speed = _speed;
		_isPaused = false;
	}

	public bool IsPause()
	{
		return _isPaused;
	}

	public void Stop()
	{
		ResetNullClip();
		// Resume runs first so the animator is not left at speed 0 after stopping.
		Resume();
		_animator.Play(_stateIdleId, _layer, 0f);
		_animator.SetLayerWeight(_layer, 0f);
	}

	public bool IsPlay()
	{
		// A layer weight near 0, as set by Stop, means not playing; any transition on the layer
		// counts as playing.
		if ((_animator == null) || Mathf.Approximately(_animator.GetLayerWeight(_layer), 0f)) {
			return false;
		}
		if (_animator.IsInTransition(_layer)) {
			return true;
		}
		var name = _animator.GetCurrentAnimatorStateInfo(_layer).shortNameHash;
		// Otherwise it is playing only while one of the two clip states is current; Idle gives
		// false.
		if ((name == _stateIds[0]) || (name == _stateIds[1])) {
			return true;
		} else {
			return false;
		}
	}

	public void ResetClips()
	{
		// Clears the tracked clips, restores every original clip on the controller, then rebinds
		// so the Animator drops the old overrides.
		for (int i = 0; i < _overrideClips.Length; i++) {
			_overrideClips[i] = null;
		}
		var overrides = controller.clips;
		for (int i = 0; i < overrides.Length; i++) {
			overrides[i].overrideClip = overrides[i].originalClip;
		}
		controller.clips = overrides;
		_animator.Rebind();
	}
}
