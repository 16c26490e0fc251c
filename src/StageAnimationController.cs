/*
 * Plays animation clips on a separate stage root object that Initialize binds. The Animator, clip
 * player and FXMotion on that root are obtained lazily through WeakAddComponent and cached. When
 * the Animator is obtained, it is given a private AnimatorOverrideController that wraps whatever
 * controller UpdateRootAnimatorController last received. Play picks the body clip of a
 * MotionDefine, or its prop clip as a fallback, and hands it to the clip player; Seek, Stop,
 * Pause, Resume and ResetClips forward to the same player.
 */
using UnityEngine;

/// <summary>
/// キャラクターにクリップの再生機能を持たせるコンポーネント。
/// </summary>
public class StageAnimationController : TalsaRa.MonoBehaviourExtend
{
	private Animator _rootAnimatorCache;
	private AnimatorOverrideController _overrideController;
	private RuntimeAnimatorController _rootAnimatorController;
	private AnimatorAnimationClipPlayer _rootPlayerCache;
	private FXMotion _fxMotion;

	/// <summary>このコンポーネントをアタッチするプレハブ</summary>
	public GameObject stageRoot {
		get;
		private set;
	}

	/// <summary>身体動作再生機構</summary>
	private Animator rootAnimator {
		get {
			if(_rootAnimatorCache == null) {
				_rootAnimatorCache = WeakAddComponent<Animator>(stageRoot);
				// Reapplies the last controller to the newly obtained Animator. This does not
				// recurse, because the cache is already set when UpdateRootAnimatorController
				// reads rootAnimator. Unity's null check also causes a destroyed Animator to be
				// fetched again here.
				UpdateRootAnimatorController(_rootAnimatorController);
			}
			
			return _rootAnimatorCache;
		}
	}

	/// <summary>身体動作再生機構</summary>
	private AnimatorAnimationClipPlayer rootPlayer {
		get {
			// Reading rootAnimator first makes sure the Animator and its controller exist before
			// the clip player is added.
			if(_rootPlayerCache == null && rootAnimator != null) {
				_rootPlayerCache = WeakAddComponent<AnimatorAnimationClipPlayer>(stageRoot);
			}
			
			return _rootPlayerCache;
		}
	}

	private FXMotion fxMotion {
		get {
			if(_fxMotion != null) return _fxMotion;
			return _fxMotion = WeakAddComponent<FXMotion>(stageRoot);
		}
	}

	/// <summary>
	/// キャッシュをクリアする
	/// </summary>
	private void _RemoveReferenseCaches()
	{
		stageRoot = null;
		_rootAnimatorCache = null;
		_rootPlayerCache = null;
		_rootAnimatorController = null;
		_fxMotion = null;
		DestroyAndReleaseReference(ref _overrideController);
	}

	/// <summary>
	/// Prepare this instance.再準備する
	/// </summary>
	public void Initialize(GameObject stageRoot)
	{
		// Clearing first also drops the stored controller and destroys the override controller, so
		// UpdateRootAnimatorController must be called again for the new root.
		_RemoveReferenseCaches();
		this.stageRoot = stageRoot;
		_fxMotion = WeakAddComponent<FXMotion>(stageRoot);
	}

	/// <summary>
	/// 再生する
	/// </summary>
	public void Play(MotionDefine motionDefine, float transitionDuration = 0f)
	{
		if(motionDefine == null) {
			return;
		}

		// Falls back to the PROP clip only when the BODY attempt returns false, meaning there is
		// no player, no BODY data or no clip.
		if(!this.Play(motionDefine, MotionDefine.AnimationType.BODY, this.rootPlayer, transitionDuration)) {
			this.Play(motionDefine, MotionDefine.AnimationType.PROP, this.rootPlayer, transitionDuration);
		}
	}

	private bool Play(MotionDefine motionDefine, MotionDefine.AnimationType type, AnimatorAnimationClipPlayer clipPlayer, float transitionDuration)
	{
		if(motionDefine == null || clipPlayer == null) {
			return false;
		}

		MotionDefine.AnimationData data = motionDefine.GetAnimationData(type);
		if(data == null || data.clip == null) {
			return false;
		}

		return this.Play(clipPlayer, data.clip, transitionDuration);
	}

	private bool Play(AnimatorAnimationClipPlayer clipPlayer, AnimationClip motion, float transitionDuration = 0f)
	{
		if(motion == null || clipPlayer == null) {
			return false;
		}

		// Durations at or below this threshold, including the default 0, switch instantly instead
		// of cross-fading.
		if(transitionDuration > 0.008333334f) {
			clipPlayer.CrossFade(motion, transitionDuration);
		} else {
			clipPlayer.Play(motion);
		}

		return true;
	}
	/// <summary>
	/// シークする（Pause状態で）
	/// </summary>
	/// <param name="time">Time.</param>
	public void Seek(float time)
	{
		if(this.rootPlayer != null) this.rootPlayer.Seek(time);
	}

	/// <summary>
	/// 停止し、以降の再生をしない
	/// </summary>
	public void Stop()
	{
		if(this.rootPlayer != null) this.rootPlayer.Stop();
	}

	/// <summary>
	/// 再生停止状態
	/// </summary>
	public void Pause()
	{
		if(this.rootPlayer != null) this.rootPlayer.Pause();
	}

	/// <summary>
	/// 再生再開
	/// </summary>
	public void Resume()
	{
		if(this.rootPlayer != null) this.rootPlayer.Resume();
	}

	/// <summary>
	/// 現在格納しているクリップを破棄する
	/// </summary>
	public void ResetClips()
	{
		if(this.rootPlayer != null) this.rootPlayer.ResetClips();
	}

	public void UpdateRootAnimatorController(RuntimeAnimatorController controller)
	{
		_rootAnimatorController = controller;
		// One override controller is reused across calls and only its base controller changes.
		// Rebind then resets the Animator's bindings for the new graph.
		if(_overrideController == null) {
			_overrideController = new AnimatorOverrideController();
		}
		_overrideController.runtimeAnimatorController = controller;
		if(this.rootAnimator != null) {
			this.rootAnimator.runtimeAnimatorController = _overrideController;
			this.rootAnimator.Rebind();
		}
	}
}
