/*
 * Builds DOTween sequences that animate NGUI sprites, progress bars and widgets: gauges that fill
 * through several full bars, looping and one-shot fades, an arrow nudge, and enter/exit
 * transitions that combine fade, slide and zoom. Private helpers make single tweens from the
 * shared distance, duration and ease constants, and the public methods set up their sequences from
 * them. In-transitions write the start alpha, position or scale at once, on the call itself, and
 * then tween back toward the state read at call time. Out-transitions read the current state and
 * animate away from it. Every sequence is returned to the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using TalsaRa.InvokeExtension;

//アニメーション定数
public static class DalnomexCommonAnimation
{
	//定数
	public static readonly float SLIDE_DISTANCE = 120.0f;
	/// <summary>
	/// Scale factor for the zoom transitions: zoom-in starts from the current scale times this
	/// value, and zoom-out ends at uniform 0.9.
	/// </summary>
	public static readonly float ZOOM_RATE = 0.9f;
	/// <summary>
	/// SHORT_DURATION (0.25 s) times every helper tween; MIDDLE and LONG are used by the gauges,
	/// arrows and looping fades.
	/// </summary>
	public static readonly float SHORT_DURATION = 0.25f;
	public static readonly float MIDDLE_DURATION = 0.4f;
	public static readonly float LONG_DURATION = 0.8f;
	public static readonly Ease MOVE_EASE = Ease.InOutQuad;
	public static readonly Ease TRANSPARENT_EASE = Ease.InOutQuad;
	public static readonly Ease ZOOM_EASE = Ease.OutQuad;
	public static readonly Ease GAUGE_EASE = Ease.OutQuad;
	
	//スライド方向
	public enum SlideDirection
	{
		LEFT = 0,
		RIGHT = 1,
		TOP = 2,
		BOTTOM = 3,
	}
	
	//ゲージ演出
	public static Sequence GaugeAnim( UISprite gaugeValueSprite, int maxWidth, int maxAbsoluteValue, int loopCount, int lastAbsoluteValue, System.Action<int> onMax, bool lastInit = true ){
		// Anchor offset that each full pass resets to. For example, max 300, maxWidth 200 and
		// minWidth 10 give 300 - 200 + 10 = 110.
		int minAbsoluteValue = maxAbsoluteValue - maxWidth + gaugeValueSprite.minWidth;
		var seq = DOTween.Sequence();
		for (int loop = 1;loop <= loopCount; loop++) {
			// Copies the loop counter so that each OnComplete closure keeps its own pass number
			// rather than the shared loop variable.
			int currentLoop = loop;
			// Every pass except the last fills to the maximum. With loopCount 3, passes 1 and 2
			// end at maxAbsoluteValue and pass 3 ends at lastAbsoluteValue.
			int endValue = loop != loopCount ? maxAbsoluteValue : lastAbsoluteValue;
			seq.Append(
				DOTween.To( () => gaugeValueSprite.rightAnchor.absolute, a => gaugeValueSprite.rightAnchor.absolute = a, endValue, MIDDLE_DURATION)
					.OnComplete( () => {
						// onMax only fires for passes that end at the maximum, so the last pass
						// fires only when lastAbsoluteValue equals maxAbsoluteValue. The reset to
						// the minimum happens before the next pass's tween reads its start value.
						if(endValue == maxAbsoluteValue){
							onMax.InvokeSafe(currentLoop);
							if(currentLoop != loopCount){
								gaugeValueSprite.rightAnchor.absolute = minAbsoluteValue;
							}else if(lastInit){
								gaugeValueSprite.rightAnchor.absolute = minAbsoluteValue;
							}
						}
					})
			);
		}
		// This ease applies to the whole sequence timeline, so one OutQuad curve spans all passes
		// instead of easing each pass separately.
		seq.SetEase(GAUGE_EASE);
		return seq;
	}
	
	//プログレスバーのゲージ演出
	public static Sequence GaugeAnim( UIProgressBar progressBar, int loopCount, float lastProgress, System.Action<int> onMax, bool lastInit = true ){
		var seq = DOTween.Sequence();
		for (int loop = 1;loop <= loopCount; loop++) {
			int currentLoop = loop;
			// Same scheme on a 0..1 scale: passes before the last go to 1.0, and the last pass
			// goes to lastProgress.
			float endValue = loop != loopCount ? 1.0f : lastProgress;
			seq.Append(
				DOTween.To( () => progressBar.value, a => progressBar.value = a, endValue, MIDDLE_DURATION)
					.OnComplete( () => {
						// This is an exact float comparison, so the final pass counts as full only
						// when lastProgress is exactly 1.0.
						if(endValue == 1.0f){
							onMax.InvokeSafe(currentLoop);
							if(currentLoop != loopCount){
								progressBar.value = 0.0f;
							}else if(lastInit){
								progressBar.value = 0.0f;
							}
						}
					})
			);
		}
		seq.SetEase(GAUGE_EASE);
		return seq;
	}
	
	/// <summary>
	/// One cycle is 0.8 s out + 0.5 s wait + 0.8 s in + 0.5 s wait = 2.6 s, and SetLoops(-1)
	/// repeats it without end.
	/// </summary>
	public static Sequence LoopFadeAnim(UIWidget widget)
	{
		//不透明度変化の間の間隔
		float intervalTime	= 0.5f;
		//シーケンス
		var seq = DOTween.Sequence();
		//最初から表示するしておく
		widget.alpha = 1.0f;
		//透明に変化する
		seq.Append(DOTween.To(() => widget.alpha, x => widget.alpha = x, 0.0f, DalnomexCommonAnimation.LONG_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
		seq.AppendInterval(intervalTime);
		//不透明に変化する
		seq.Append(DOTween.To(() => widget.alpha, x => widget.alpha = x, 1.0f, DalnomexCommonAnimation.LONG_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
		seq.AppendInterval(intervalTime);
		//ループ設定
		seq.SetLoops(-1);
		return seq;
	}
	
	/// <summary>
	/// Sets alpha to 0 at once, then runs 0.25 s in, 1.2 s hold, 0.25 s out and 0.01 s, for a total
	/// of 1.71 s.
	/// </summary>
	public static Sequence ReplaceFadeAnim(UIWidget widget)
	{
		//シーケンス
		var seq = DOTween.Sequence();
		//最初は非表示にしておく
		widget.alpha = 0.0f;
		//表示の後、間隔を空けてから、消す
		seq.Append(DOTween.To(() => widget.alpha, x => widget.alpha = x, 1.0f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
		seq.AppendInterval(1.2f);
		seq.Append(DOTween.To(() => widget.alpha, x => widget.alpha = x, 0.0f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
		seq.AppendInterval(0.01f);
		return seq;
	}
	
	/// <summary>
	/// Unlike the single-widget overload, this does not zero alpha first, so each widget fades from
	/// its current alpha.
	/// </summary>
	public static Sequence ReplaceFadeAnim(UIWidget[] widget)
	{
		//シーケンス
		var seq = DOTween.Sequence();
		//遷移中にフェードインしていく
		for(int i=0; i < widget.Length; i++)
		{
			int index = i;
			// Join places every fade-in at time 0, so all widgets rise together over 0.25 s.
			seq.Join(DOTween.To(()=> widget[index].alpha, x=> widget[index].alpha = x, 1.0f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
		}
		//アニメーションの最後にフェードアウトする
		seq.AppendInterval(3.0f);
		for(int i=0; i < widget.Length; i++)
		{
			int index = i;
			// Insert at the absolute time 3.25 (0.25 in + 3.0 hold) starts all fade-outs at once.
			// They end at 3.5, and the trailing interval brings the total to 3.75 s.
			seq.Insert(DalnomexCommonAnimation.SHORT_DURATION + 3.0f, DOTween.To(()=> widget[index].alpha, x=> widget[index].alpha = x, 0.0f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
		}
		seq.AppendInterval(DalnomexCommonAnimation.SHORT_DURATION);

		return seq;
	}


	public static Sequence ArrowAnim(Transform left,Transform right,int loopCount)
	{
		
		// Positions are captured here so that OnKill can restore them.
		Vector3 lPos = left.localPosition;
		Vector3 rPos = right.localPosition;
		// Each SetEase in this chain is called on the sequence, not on the inner tween, so the
		// whole timeline uses OutQuint. One cycle pulls the arrows 8 units toward each other and
		// back, taking 0.8 s.
		var seq = DOTween.Sequence().Append(left.DOLocalMoveX(left.localPosition.x + 8, DalnomexCommonAnimation.MIDDLE_DURATION)).SetEase(Ease.OutQuint)
				  .Join(right.DOLocalMoveX(right.localPosition.x - 8, DalnomexCommonAnimation.MIDDLE_DURATION)).SetEase(Ease.OutQuint)
				.Append(left.DOLocalMoveX(left.localPosition.x, DalnomexCommonAnimation.MIDDLE_DURATION)).SetEase(Ease.OutQuint)
				  .Join(right.DOLocalMoveX(right.localPosition.x, DalnomexCommonAnimation.MIDDLE_DURATION)).SetEase(Ease.OutQuint)
				.SetLoops(loopCount)
				.OnKill(() =>  {
						// Killing the sequence mid-nudge puts both arrows back where they started.
						left.localPosition = lPos;
					    right.localPosition = rPos;
						});
		return seq;
	}


	//フェードアニメーション
	static Tweener FadeTween(UIRect obj, bool inTween)
	{
		// Only the end value is set: 1 for in and 0 for out. The tween starts from whatever alpha
		// the object has when it begins.
		return DOTween.To( () => obj.alpha, a => obj.alpha = a, (!inTween) ? 0.0f : 1.0f, SHORT_DURATION).SetEase(TRANSPARENT_EASE);
	}
	
	//スライドアニメーション
	static Tweener SlideTween(Transform trans, float basePosX, bool inTween){
		// In ends at basePosX and out ends 120 to the left. For basePosX 50, in ends at 50 and out
		// ends at -70.
		return trans.DOLocalMoveX( basePosX - ((!inTween) ? SLIDE_DISTANCE : 0), SHORT_DURATION ).SetEase(MOVE_EASE);
	}
	static Tweener SlideTween(Transform trans, UnityEngine.Vector3 endPos){
		return trans.DOLocalMove( endPos, SHORT_DURATION ).SetEase(MOVE_EASE);
	}
	
	//フェードズームアニメーション
	static Tweener ZoomTween(Transform trans, bool inTween){
		// Zoom-in ends at uniform scale 1, not at the object's earlier scale, so an object scaled
		// 2 that starts at 1.8 ends at 1.
		return trans.DOScale( ((!inTween) ? Vector3.one * ZOOM_RATE : Vector3.one), SHORT_DURATION ).SetEase(ZOOM_EASE);
	}
	
	//スライドさせる位置を取得
	static Vector3 GetSlidePosition(Vector3 basePosition, SlideDirection sd){
		// Shifts one axis by SLIDE_DISTANCE; for example, base (0,0,0) with TOP gives (0,120,0).
		// Values outside the four cases return the base unchanged.
		switch (sd) {
		case SlideDirection.LEFT: 
			return new Vector3 (basePosition.x - SLIDE_DISTANCE, basePosition.y, basePosition.z);
		case SlideDirection.RIGHT: 
			return new Vector3 (basePosition.x + SLIDE_DISTANCE, basePosition.y, basePosition.z);
		case SlideDirection.TOP: 
			return new Vector3 (basePosition.x, basePosition.y + SLIDE_DISTANCE, basePosition.z);
		case SlideDirection.BOTTOM: 
			return new Vector3 (basePosition.x, basePosition.y - SLIDE_DISTANCE, basePosition.z);
		}
		return basePosition;
	}
	
	//共通トランジション
	public static class CommonTransition{
		
		public static Sequence FadeIn( UIRect obj ){
			var seq = DOTween.Sequence();
			// Alpha is zeroed first so that the fade always starts from fully transparent.
			obj.alpha = 0.0f;
			seq.Insert( 0, FadeTween( obj, true ) );
			return seq;
		}
		
		public static Sequence FadeOut( UIRect obj ){
			var seq = DOTween.Sequence();
			seq.Insert( 0, FadeTween( obj, false ) );
			return seq;
		}
		
		/// <summary>
		/// Jumps 120 to the right (or to the local origin if initializePosition is set) and slides
		/// back to the x read at call time. For x = 50, it starts at 170 and ends at 50.
		/// </summary>
		public static Sequence SlideIn( UIRect obj, bool initializePosition = false ){
			var seq = DOTween.Sequence();
			var basePos = obj.transform.localPosition;
			obj.transform.localPosition = (!initializePosition)
				? new Vector3( basePos.x + SLIDE_DISTANCE, basePos.y, basePos.z )
				: Vector3.zero;
			seq.Insert( 0, SlideTween( obj.transform, basePos.x, true ) );
			return seq;
		}
		
		/// <summary>
		/// Moves 120 to the left of the current x. It does not restore the position afterward.
		/// </summary>
		public static Sequence SlideOut( UIRect obj ){
			var seq = DOTween.Sequence();
			seq.Insert( 0, SlideTween( obj.transform, obj.transform.localPosition.x, false ) );
			return seq;
		}
		
		/// <summary>
		/// Jumps to startPos and slides back to the position held at call time.
		/// </summary>
		public static Sequence SpecifiedSlideIn( UIRect obj, Vector3 startPos )
		{
			var seq = DOTween.Sequence();
			var basePos= obj.transform.localPosition;
			obj.transform.localPosition = startPos;
			seq.Insert( 0, SlideTween( obj.transform, basePos) );
			return seq;
		}
		
		public static Sequence SpecifiedSlideOut( UIRect obj, Vector3 endPos )
		{
			var seq = DOTween.Sequence();
			seq.Insert( 0, SlideTween( obj.transform, endPos) );
			return seq;
		}

		/// <summary>
		/// Both tweens are inserted at 0, so the slide and the fade run in parallel over 0.25 s.
		/// </summary>
		public static Sequence SpecifiedFadeSlideIn(UIRect obj, Vector3 startPos)
		{
			var seq = DOTween.Sequence();
			var basePos = obj.transform.localPosition;
			obj.transform.localPosition = startPos;
			seq.Insert(0, SlideTween(obj.transform, basePos));
			obj.alpha = 0.0f;
			seq.Insert(0, FadeTween(obj, true));

			return seq;
		}

		public static Sequence SpecifiedFadeSlideOut(UIRect obj, Vector3 endPos)
		{
			var seq = DOTween.Sequence();
			seq.Insert(0, SlideTween(obj.transform, endPos));
			seq.Insert(0, FadeTween(obj, false));
			return seq;
		}

		public static Sequence FadeSlideIn( UIRect obj, bool initializePosition = false ){
			var seq = DOTween.Sequence();
			var basePos = obj.transform.localPosition;
			obj.transform.localPosition = (!initializePosition)
				? new Vector3( basePos.x + SLIDE_DISTANCE, basePos.y, basePos.z )
				: Vector3.zero;
			seq.Insert( 0, SlideTween( obj.transform, basePos.x, true ) );
			obj.alpha = 0.0f;
			seq.Insert( 0, FadeTween( obj, true ) );
			return seq;
		}
		
		public static Sequence FadeSlideOut( UIRect obj ){
			var seq = DOTween.Sequence();
			seq.Insert( 0, SlideTween( obj.transform, obj.transform.localPosition.x, false ) );
			seq.Insert( 0, FadeTween( obj, false ) );
			return seq;
		}
		
		/// <summary>
		/// Starts offset toward sd and returns. The matching FadeSlideOut moves toward sd, so LEFT
		/// enters from the left and exits to the left.
		/// </summary>
		public static Sequence FadeSlideIn( UIRect obj, SlideDirection sd ){
			var seq = DOTween.Sequence();
			var basePos = obj.transform.localPosition;
			obj.transform.localPosition = GetSlidePosition( basePos, sd );
			seq.Insert( 0, SlideTween( obj.transform, basePos ) );
			obj.alpha = 0.0f;
			seq.Insert( 0, FadeTween( obj, true ) );
			return seq;
		}
		
		public static Sequence FadeSlideOut( UIRect obj, SlideDirection sd ){
			var seq = DOTween.Sequence();
			var basePos = GetSlidePosition( obj.transform.localPosition, sd );
			seq.Insert( 0, SlideTween( obj.transform, basePos ) );
			seq.Insert( 0, FadeTween( obj, false ) );
			return seq;
		}
		
		/// <summary>
		/// Every widget's tweens are inserted at time 0, so the whole list animates in parallel,
		/// each widget toward its own captured position. An empty list yields an empty sequence.
		/// </summary>
		public static Sequence FadeSlideIn( List<UIWidget> widgetList, bool initializePosition = false ){
			var seq = DOTween.Sequence();
			widgetList.ForEach( (UIWidget widget) => {
				var basePos = widget.transform.localPosition;
				widget.transform.localPosition = (!initializePosition)
					? new Vector3( basePos.x + SLIDE_DISTANCE, basePos.y, basePos.z )
					: Vector3.zero;
				seq.Insert( 0, SlideTween( widget.transform, basePos.x, true ) );
				widget.alpha = 0.0f;
				seq.Insert( 0, FadeTween( widget, true ) );
			});
			return seq;
		}
		
		public static Sequence FadeSlideOut( List<UIWidget> widgetList ){
			var seq = DOTween.Sequence();
			widgetList.ForEach( (UIWidget widget) => {
				seq.Insert( 0, SlideTween( widget.transform, widget.transform.localPosition.x, false ) );
				seq.Insert( 0, FadeTween( widget, false ) );
			});
			return seq;
		}
		
		/// <summary>
		/// Scale starts at the current scale times 0.9 and tweens to 1.
		/// </summary>
		public static Sequence ZoomIn( UIRect obj ){
			var seq = DOTween.Sequence();
			var baseScale = obj.transform.localScale;
			obj.transform.localScale = baseScale * ZOOM_RATE;
			seq.Insert( 0, ZoomTween( obj.transform, true ) );
			return seq;
		}
		
		public static Sequence ZoomOut( UIRect obj ){
			var seq = DOTween.Sequence();
			seq.Insert( 0, ZoomTween( obj.transform, false ) );
			return seq;
		}
		
		public static Sequence FadeZoomIn( UIRect obj ){
			var seq = DOTween.Sequence();
			var baseScale = obj.transform.localScale;
			obj.transform.localScale = baseScale * ZOOM_RATE;
			seq.Insert( 0, ZoomTween( obj.transform, true ) );
			obj.alpha = 0.0f;
			seq.Insert( 0, FadeTween( obj, true ) );
			return seq;
		}
		
		public static Sequence FadeZoomOut( UIRect obj ){
			var seq = DOTween.Sequence();
			seq.Insert( 0, ZoomTween( obj.transform, false ) );
			seq.Insert( 0, FadeTween( obj, false ) );
			return seq;
		}
		
		public static Sequence FadeZoomIn( List<UIWidget> widgetList ){
			var seq = DOTween.Sequence();
			widgetList.ForEach( (UIWidget widget) => {
				var baseScale = widget.transform.localScale;
				widget.transform.localScale = baseScale * ZOOM_RATE;
				seq.Insert( 0, ZoomTween( widget.transform, true ) );
				widget.alpha = 0.0f;
				seq.Insert( 0, FadeTween( widget, true ) );
			});
			return seq;
		}
		
		public static Sequence FadeZoomOut( List<UIWidget> widgetList ){
			var seq = DOTween.Sequence();
			widgetList.ForEach( (UIWidget widget) => {
				seq.Insert( 0, ZoomTween( widget.transform, false ) );
				seq.Insert( 0, FadeTween( widget, false ) );
			});
			return seq;
		}
		
		/// <summary>
		/// The setter always rebuilds the colour as white with the tweened alpha, so any RGB tint
		/// on the model is replaced. The fade-in takes 0.8 s.
		/// </summary>
		public static Sequence CharacterFadeIn( CharacterModelController chara ){
			chara.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
			var seq = DOTween.Sequence();
			seq.Append( DOTween.To( () => { return chara.color.a; }, (float a) => { chara.color = new Color( 1.0f, 1.0f, 1.0f, a ); }, 1.0f, LONG_DURATION ) );
			return seq;
		}
		
		public static Sequence CharacterFadeOut( CharacterModelController chara ){
			var seq = DOTween.Sequence();
			// The fade-out takes only 0.25 s, against 0.8 s for CharacterFadeIn.
			seq.Append( DOTween.To( () => { return chara.color.a; }, (float a) => { chara.color = new Color( 1.0f, 1.0f, 1.0f, a ); }, 0.0f, SHORT_DURATION ) );
			return seq;
		}
		
		public static Sequence ContinuousFade( List<UIWidget> widgetList,float fadeDuration ){
			// Each widget dips to alpha 0.3 and back, each half taking _d, so one dip lasts
			// fadeDuration.
			float _d = fadeDuration / 2;
			int index = 0;
			Sequence seq = DOTween.Sequence();
			widgetList.ForEach( (UIWidget ui) =>{
				ui.alpha = 1.0f;
				Sequence _s = DOTween.Sequence().Append( DOTween.To ( () => ui.alpha, (float a) => ui.alpha = a, 0.3f, _d) ).SetEase( DalnomexCommonAnimation.TRANSPARENT_EASE ).Append(DOTween.To(()=> ui.alpha, (float a) => ui.alpha = a, 1.0f, _d)).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE);
				// The delay grows by _d/2 per widget in list order. For example, fadeDuration 2
				// gives _d 1 and delays of 0, 0.5 and 1.0 for the first three widgets.
				Sequence _s2 = _s.SetDelay(_d / 2 *index++);
				seq.Join(_s2);

			});
			// The joined inner sequences all start at time 0 of this sequence, which then repeats
			// without end.
			seq.SetLoops(-1);
			return seq;
		}
	}
}
