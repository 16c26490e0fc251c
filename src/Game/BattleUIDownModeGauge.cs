/*
 * Shows the turns left in a boss's DOWN mode as a fill gauge with a pulsing light. Initialize sets
 * the fill directly. ChangeGauge tweens it to the new ratio and, when no turns remain, fades and
 * enlarges the gauge and then deactivates it, returning a yield instruction for coroutines to wait
 * on. Update pulses the light each frame at speed 1, or 2 once one or fewer turns remain.
 */
using UnityEngine;
using DG.Tweening;

namespace Game
{
	public class BattleUIDownModeGauge : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private UISprite _gauge;
		[SerializeField]
		private UIWidget _gaugeRoot;
		[SerializeField]
		private UISprite _light;

		private Sequence _gaugeTweenCache;
		
		private bool changeTurn = false;
		private float _fadeSpeed = 1;

		/// <summary>
		/// Starts at int.MaxValue so lastTurn is false until a DOWN mode supplies a real count.
		/// </summary>
		private int remainTurn = int.MaxValue;

		public float LightAlpha
		{
			get
			{
				return (this._light.alpha);
			}
			set
			{
				this._light.alpha = (value);
			}
		}

		public bool lastTurn
		{
			get
			{
				return remainTurn <= 1;
			}
		}

		public void Initialize(BattleBigBossModeInfo downMode)
		{
			if (this._gauge != null) {
				this._gauge.fillAmount = ( 1f );
			}

			if (downMode == null || downMode.mode != BigBossMode.DOWN) {
				_fadeSpeed = 1;
			}
			else{
				remainTurn = downMode.remainModeTurn;
				_fadeSpeed = lastTurn ? 2 : 1;
				// Mathf.Max with 1 prevents a division by zero; for example, 2 of 4 turns left
				// gives a fill of 0.5.
				this._gauge.fillAmount = (float)downMode.remainModeTurn / Mathf.Max(downMode.maxModeTurn, 1);
			}
		}

		public YieldInstruction ChangeGauge(BattleBigBossModeInfo downMode, float duration)
		{
			if (downMode == null || downMode.mode != BigBossMode.DOWN) {
				// For any other mode an empty sequence is returned, so callers can always yield on
				// the result.
				return DOTween.Sequence().Play().WaitForCompletion();
			}

			changeTurn = true;
			remainTurn = downMode.remainModeTurn;
			var f = ((float)downMode.remainModeTurn) / Mathf.Max(downMode.maxModeTurn, 1);
			// A running gauge tween is killed so two tweens never drive the fill at once.
			if (_gaugeTweenCache != null && !_gaugeTweenCache.IsComplete()) {
				_gaugeTweenCache.Kill();
			}
			
			_gaugeTweenCache = DOTween.Sequence();
			
			_gaugeTweenCache.Append (
				DOTween.To(() => {
					return _gauge.fillAmount;
				}, (float a) => {
					_gauge.fillAmount = a;
				}, f, duration)
				.SetEase(Ease.Linear));

			// With no turns left, the gauge fades to alpha 0 while its scale doubles, both over
			// the same duration.
			if (downMode.remainModeTurn == 0) {
				_gaugeTweenCache.AppendInterval (0.2f);
				_gaugeTweenCache.Append ( 
					DOTween.To (() => {
						return _gaugeRoot.alpha;
					}, (float a) => {
						_gaugeRoot.alpha = a;
					}, 0, DalnomexCommonAnimation.MIDDLE_DURATION)
						.SetEase(Ease.Linear));
				_gaugeTweenCache.Join (
					_gaugeRoot.transform.DOScale (2f, DalnomexCommonAnimation.MIDDLE_DURATION)
						.SetEase(Ease.Linear));
				
			}

			_gaugeTweenCache.AppendInterval (0.2f);
			_gaugeTweenCache.OnComplete (() => {
				// Speed 2 applies when one or zero turns remain, otherwise 1.
				_fadeSpeed = downMode.remainModeTurn > 1 ? 1 : 2;
				_gaugeTweenCache = null;
				if (downMode != null && downMode.remainModeTurn == 0) {
					if (_gaugeRoot != null) {
						SetActiveGameObject(_gaugeRoot.gameObject, false);
					}
				}
			});
			
			return _gaugeTweenCache.Play ().WaitForCompletion ();
		}

		public YieldInstruction DownStartAnimation(){
			if (_gaugeTweenCache != null && !_gaugeTweenCache.IsComplete()) {
				_gaugeTweenCache.Kill();
			}
			var seq = DOTween.Sequence();
			seq.AppendInterval (0.25f);
			seq.Append (DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_gaugeRoot, DalnomexCommonAnimation.SlideDirection.BOTTOM));
			return seq.Play().WaitForCompletion();
		}

		public void SetVisible(bool isVisible)
		{
			SetActiveGameObject( gameObjectSafe, isVisible );
		}

		void Update()
		{
			// The light stops pulsing once no turns remain.
			if (_light == null || remainTurn == 0) {
				return;
			}
			var alpha = BattleDefine.animationCurveDefine.GetFadeInOutLoopAlpha(false, _fadeSpeed);
			LightAlpha = alpha;
			// After a turn change, the new speed takes effect only when the light has dimmed to
			// 0.1 or below.
			if (changeTurn && alpha <= 0.1f) {
				_fadeSpeed = lastTurn ? 2 : 1;
				changeTurn = false;
			}
		}

		void OnEnable()
		{
			// Undoes the fade and enlargement from a final ChangeGauge, so a re-enabled gauge
			// appears at full size and opacity.
			this._gaugeRoot.transform.localScale = Vector3.one;
			this._gaugeRoot.alpha = 1;
		}

		void OnDisable()
		{
			if (_gaugeTweenCache != null) {
				_gaugeTweenCache.Kill();
				_gaugeTweenCache = null;
			}
		}

		void OnDestroy()
		{
			_light = null;
			_gauge = null;
		}
	}
}
