/*
 * Alternates an intimacy display between the character's level and the experience still needed,
 * using a looping tween that cross-fades the two widgets. The tween writes only to the two alpha
 * fields, and LateUpdate copies them onto the widgets each frame while a sequence exists and the
 * display is not stopped. SetData fills the labels and gauge and resets the alphas. StartAnimation
 * builds or resumes the loop, StopAnimation freezes the copy, and destroying the object kills the
 * sequence.
 */
using UnityEngine;

using TalsaRa;
using DG.Tweening;
using Network;

namespace Home.Training
{
	/// <summary>
	/// 親密度表示切替
	/// </summary>
	public class IntimacyTurnover : MonoBehaviourExtend
	{
		[SerializeField] private UIWidget _levelRoot;
		[SerializeField] private UILabel _levelLabel;
		[SerializeField] private UIWidget _remaindRoot;
		[SerializeField] private UILabel _remaindLabel;
		[SerializeField] private UIProgressBar _gauge;

		// シーケンス
		private Sequence _seq;
		// 停止フラグ
		private bool _stop;
		// レベルアルファ
		private float _levelAlpha;
		// 残り経験値アルファ
		private float _remaindAlpha;

		// 破棄
		private void OnDestroy()
		{
			SequenceKill();
		}

		// 更新
		private void LateUpdate()
		{
			// StopAnimation leaves the sequence running and only skips this copy, so the widgets
			// hold their reset alphas while the fields keep changing underneath.
			if ( _seq != null && !_stop )
			{
				_levelRoot.alpha = _levelAlpha;
				_remaindRoot.alpha = _remaindAlpha;
			}
		}

		/// <summary>
		/// データセット
		/// </summary>
		/// <param name="character">キャラクター情報</param>
		public void SetData( UserCharacterInfo character )
		{
			// Level fully visible and remaining experience hidden is the resting state that each
			// tween cycle starts from and returns to.
			_levelRoot.alpha = _levelAlpha = 1.0f;
			_remaindRoot.alpha = _remaindAlpha = 0.0f;

			var isNotCharacter = character == null;
			_levelLabel.text = string.Format( "Lv.{0}", ( isNotCharacter ? 0 : character.intimacy.level ) );
			_remaindLabel.text = Localize.Get( "training.need_exp", ( isNotCharacter ? 0 : character.intimacy.shortPoint ) );
			_gauge.value = ( isNotCharacter ? 0.0f : character.intimacy.progress );
		}

		/// <summary>
		/// アニメーション開始
		/// </summary>
		/// <param name="fromFirst">初めからフラグ</param>
		public void StartAnimation( bool fromFirst = true )
		{
			_stop = false;
			// With fromFirst false, an existing sequence is kept, so the fade resumes wherever its
			// loop currently is.
			if ( fromFirst || _seq == null )
			{
				TurnoverAnimation();
			}
		}

		// ターンオーバー用アニメーション
		private void TurnoverAnimation()
		{
			SequenceKill();

			var seq = DOTween.Sequence();
			// One cycle lasts 2 + 0.5 + 0.5 + 1 + 0.5 + 0.5 = 5 seconds, and -1 repeats it without
			// end.
			seq.AppendInterval( 2.0f )
				.Append( DOTween.To( () => { return _levelAlpha; }, ( a ) => { _levelAlpha = a; }, 0.0f, 0.5f ) )
				.Append( DOTween.To( () => { return _remaindAlpha; }, ( a ) => { _remaindAlpha = a; }, 1.0f, 0.5f ) )
				.AppendInterval( 1.0f )
				.Append( DOTween.To( () => { return _remaindAlpha; }, ( a ) => { _remaindAlpha = a; }, 0.0f, 0.5f ) )
				.Append( DOTween.To( () => { return _levelAlpha; }, ( a ) => { _levelAlpha = a; }, 1.0f, 0.5f ) )
				.SetLoops( -1 );

			_seq = seq;
			_seq.Play();
		}

		/// <summary>
		/// アニメーション停止
		/// </summary>
		/// <param name="reset">アニメーションリセットフラグ</param>
		public void StopAnimation( bool reset = true )
		{
			_stop = true;

			if ( reset )
			{
				_levelRoot.alpha = 1.0f;
				_remaindRoot.alpha = 0.0f;
			}
		}

		// シーケンス破棄
		private void SequenceKill()
		{
			if ( _seq != null )
			{
				_seq.Kill( false );
				_seq = null;
			}
		}
	}
}
