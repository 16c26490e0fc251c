/*
 * Animates an HP gauge sprite's fill amount toward a target ratio, and picks an ally or enemy
 * gauge sprite.
 */
using UnityEngine;
using DG.Tweening;
using TalsaRa;

namespace Game
{
	public class BattleUICharacterGauge : MonoBehaviourExtend
	{
		[SerializeField] protected UISprite _hpGauge;
		protected Sequence _hpGaugeSeq;

		protected virtual void Awake()
		{
		}
		
		protected virtual void Start()
		{
		}

		public virtual void Initialize()
		{
			Initialize( 0f );
		}

		public virtual void Initialize( float fillAmount )
		{
			_hpGauge.fillAmount = fillAmount;
		}

		public void SetGageColor( bool isAlly )
		{
			_hpGauge.spriteName = isAlly ? "gauge_hp_ally" : "gauge_hp_enemy";
		}

		public virtual Tween ChangeHPGauge( float ratio, float duration )
		{
			// A new change cancels only an unfinished animation, so two tweens never drive the
			// fill at once.
			if( _hpGaugeSeq != null && !_hpGaugeSeq.IsComplete() )
			{
				_hpGaugeSeq.Kill();
				_hpGaugeSeq = null;
			}

			if( Mathf.Approximately( duration, 0f ) )
			{
				_hpGauge.fillAmount = ratio;
				// When the duration is effectively zero, the fill is set at once and null is
				// returned, so a caller has no tween to wait on.
				return null;
			}

			_hpGaugeSeq = DOTween.Sequence();

			_hpGaugeSeq.Append(DOTween.To( ()=> _hpGauge.fillAmount, ( float val ) => { _hpGauge.fillAmount = val; }, ratio, duration ).SetEase( Ease.OutCubic ));
			// The 0.2s pause lengthens the returned tween, so callers waiting on it see the gauge
			// settle.
			_hpGaugeSeq.AppendInterval( 0.2f );
			_hpGaugeSeq.OnComplete(()=>{ _hpGaugeSeq = null; });
			_hpGaugeSeq.Play();

			return _hpGaugeSeq;
		}
	}
}
