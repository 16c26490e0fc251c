/*
 * Displays total damage as a number that counts up to each new value, and plays looping position,
 * scale, rotation and label-alpha tweens while the count runs. SetDamage drives a lazily added
 * integer tween whose update callback writes each value into the main label and every labelled
 * alpha entry. When the target changes and animation is requested, StartAnimation records the
 * current transform and label alphas, then starts the loops. LateUpdate accumulates frame time
 * and, once the count-up duration is passed, EndAnimation kills the loops and writes the recorded
 * values back.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

#pragma warning disable 0649

namespace Game
{
	public class BattleUIDamageCounter : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel _totalDamageNum = null;

		[SerializeField]
		private Transform _totalDamageNumContainer = null;

		[SerializeField]
		private BattleUIDamageCounterAnimationVector _posAnim;

		[SerializeField]
		private BattleUIDamageCounterAnimationVector _scaAnim;

		[SerializeField]
		private BattleUIDamageCounterAnimation _rotAnim;

		[SerializeField]
		private List<BattleUIDamageCounterAlphaAnimation> _alphaAnimList;

		[SerializeField]
		private float _countupDutation = 0.3f;									// ダメージカウンターカウントアップ時間
		
		
		/// キャッシュ
		private UIWidget				_rootCache			= null;
		/// <summary>
		/// Filled by ColorUpdate for every entry with a label; EndAnimation reads it back for those
		/// same entries.
		/// </summary>
		private Dictionary<BattleUIDamageCounterAlphaAnimation, float> _startAlphas = new Dictionary<BattleUIDamageCounterAlphaAnimation, float>();
		/// <summary>
		/// Accumulated only while _animation is set and reset to zero by each StartAnimation.
		/// </summary>
		private float					_animationTime		= 0;
		private bool					_animation			= false;
		private Vector3					_startPos			= Vector3.zero;
		private Vector3					_startSca			= Vector3.zero;
		private Vector3					_startRot			= Vector3.zero;
		private float					_startAlpha			= 0;
		private CountTween.IntTween		_countUpTweenCache	= null;				// ダメージテキストのTween

		public UIWidget Root
		{
			get
			{
				if( _rootCache != null )				return _rootCache;
				// The cache means WeakAddComponent runs only while no widget has been stored yet.
				return _rootCache = WeakAddComponent<UIWidget> ();
			}
		}
		
		private CountTween.IntTween _CountUpTween
		{
			get
			{
				if( _countUpTweenCache == null )
				{
					_countUpTweenCache = WeakAddComponent<CountTween.IntTween>();
					if( _countUpTweenCache != null )
					{
						// The handler is attached once, when the tween is first obtained, so each
						// value is written to the labels a single time.
						_countUpTweenCache.onUpdateValue += ( val) => 
						{
							if( _totalDamageNum != null )
							{
								_totalDamageNum.text = val.ToString();
								if(_alphaAnimList != null){
									for(int i=0; i<_alphaAnimList.Count; ++i){
										BattleUIDamageCounterAlphaAnimation anim = _alphaAnimList[i];
										if(anim.label == null){
											continue;
										}
										_alphaAnimList[i].label.text = val.ToString();
									}
								}
							}
						};
					}
				}

				return _countUpTweenCache;
			}
		}

		void Start()
		{
			// Starts at zero without animation and hidden, so nothing shows until the first damage
			// arrives.
			SetDamage(0, false);
			SetVisible (false);
		}

		void LateUpdate()
		{
			if(_animation){
				_animationTime += Time.deltaTime;
				// The loops have no end of their own, so this time check is what stops them, on
				// the first frame where accumulated time exceeds the count-up duration.
				if(_countupDutation < _animationTime){
					EndAnimation ();
				}
			}
		}

		public void SetVisible(bool isVisible)
		{
			SetActiveGameObject (gameObjectSafe, isVisible);
		}

		public void SetDamage( int totalDamage, bool withAnimation)
		{
			if (_totalDamageNum == null) {
				return;
			}
			
			// Without animation the tween is given a duration of zero.
			float duration = withAnimation ? _countupDutation : 0;
			
			bool changeVal = false;
			if (_CountUpTween != null)
			{
				// Compared before To is called, so an unchanged total does not restart the
				// animation.
				changeVal = (_CountUpTween.DistValue != totalDamage);
				_CountUpTween.To(totalDamage, duration);
			}
			
			if (withAnimation) {
				if(changeVal){
					StartAnimation();
				}
			}
		}
		private void EndAnimation(){
			_animation = false;
			// DOKill(true) completes the tweens before killing them; the recorded start values are
			// then written back so the container returns to its rest pose.
			_totalDamageNumContainer.DOKill (true);
			_totalDamageNumContainer.localPosition = _startPos;
			_totalDamageNumContainer.localScale = _startSca;
			_totalDamageNumContainer.eulerAngles = _startRot;
			for(int i=0; i<_alphaAnimList.Count; ++i){
				BattleUIDamageCounterAlphaAnimation anim = _alphaAnimList[i];
				if(anim.label == null){
					continue;
				}
				anim.label.transform.DOKill (true);
				anim.label.alpha = _startAlphas[anim];
			}
		}

		private void StartAnimation(){
			// Ending a running animation first restores the rest pose, so the start values
			// captured below are not mid-tween ones.
			if(_animation){
				EndAnimation ();
			}
			_animationTime = 0;
			_animation = true;

			PositionUpdate ();
			ScaleUpdate ();
			RotationUpdate ();
			ColorUpdate ();
		}

		private void PositionUpdate(){
			_startPos = _totalDamageNumContainer.localPosition;
			Vector3 pos = _totalDamageNumContainer.localPosition;
			// An axis whose time is zero or less is left untouched: it neither jumps to start nor
			// gets a tween. Scale follows the same rule.
			if (_posAnim.x.time > 0) {
				pos.x = _posAnim.x.start;
			}
			if (_posAnim.y.time > 0) {
				pos.y = _posAnim.y.start;
			}
			_totalDamageNumContainer.localPosition = pos;
			if(_posAnim.x.time > 0){
				// SetLoops(-1) repeats without end; only EndAnimation stops it.
				_totalDamageNumContainer.DOLocalMoveX(_posAnim.x.end, _posAnim.x.time, false)
					.SetEase(_posAnim.x.curve)
					.SetLoops(-1);
			}
			if(_posAnim.y.time > 0){
				_totalDamageNumContainer.DOLocalMoveY(_posAnim.y.end, _posAnim.y.time)
					.SetEase(_posAnim.y.curve)
					.SetLoops(-1);
			}
		}

		private void ScaleUpdate(){
			_startSca = _totalDamageNumContainer.localScale;
			Vector3 scale = _totalDamageNumContainer.localScale;
			if (_scaAnim.x.time > 0) {
				scale.x = _scaAnim.x.start;
			}
			if (_scaAnim.y.time > 0) {
				scale.y = _scaAnim.y.start;
			}
			_totalDamageNumContainer.localScale = scale;
			if(_scaAnim.x.time > 0){
				_totalDamageNumContainer.DOScaleX(_scaAnim.x.end, _scaAnim.x.time)
					.SetEase(_scaAnim.x.curve)
					.SetLoops(-1);
			}
			if(_scaAnim.y.time > 0){
				_totalDamageNumContainer.DOScaleY(_scaAnim.y.end, _scaAnim.y.time)
					.SetEase(_scaAnim.y.curve)
					.SetLoops(-1);
			}
		}

		private void RotationUpdate(){
			// The start rotation is read in world euler angles, matching what EndAnimation writes
			// back, while the tween animates the local Z angle.
			_startRot = _totalDamageNumContainer.eulerAngles;
			if (_rotAnim.time > 0) {
				Vector3 rot = _totalDamageNumContainer.localEulerAngles;
				rot.z = _rotAnim.start;
				_totalDamageNumContainer.localEulerAngles = rot;

				rot.z = _rotAnim.end;
				_totalDamageNumContainer.DOLocalRotate (rot, _rotAnim.time)
					.SetEase(_rotAnim.curve)
					.SetLoops(-1);

			}


		}

		private void ColorUpdate(){
			if(_alphaAnimList != null){
				for(int i=0; i<_alphaAnimList.Count; ++i){
					BattleUIDamageCounterAlphaAnimation anim = _alphaAnimList[i];
					if(anim.label == null){
						continue;
					}
					// Recorded even when this entry's time is zero, so EndAnimation finds a stored
					// alpha for every labelled entry.
					_startAlphas[anim] = anim.label.alpha;
					if(anim.anim.time > 0){
						anim.label.alpha = anim.anim.start;
						// The label's transform is passed with the tween; it is the same object
						// EndAnimation kills tweens on.
						Utility.SetTargetAndReleaseAction(
							DOTween.To (() => {
								return anim.label.alpha;
						}, (float a) => {
							anim.label.alpha = a;
						}, anim.anim.end, anim.anim.time)
							.SetEase(anim.anim.curve)
							.SetLoops(-1), anim.label.transform);
					}
				}
			}
		}

		/// <summary>
		/// A label whose alpha loops alongside the counter and which also receives the counted
		/// value.
		/// </summary>
		[System.Serializable]
		private struct BattleUIDamageCounterAlphaAnimation
		{
			
			public UILabel label;
			public BattleUIDamageCounterAnimation anim;
		}

		/// <summary>
		/// One looping tween from start to end over time seconds, eased by curve; a time of zero or
		/// less disables it.
		/// </summary>
		[System.Serializable]
		private struct BattleUIDamageCounterAnimation
		{
			
			public float start;
			public float end;
			public float time;
			public AnimationCurve curve;
		}

		/// <summary>
		/// Separate settings for the X and Y axes.
		/// </summary>
		[System.Serializable]
		private struct BattleUIDamageCounterAnimationVector
		{

			public BattleUIDamageCounterAnimation x;
			public BattleUIDamageCounterAnimation y;
		}
	}
}
