/*
 * Animates an overlay's offset, scale and rotation with DOTween and feeds the current values, plus
 * a fade read from an animation curve, into the overlay matrix on each LateUpdate. Each
 * OverlayAnimation owns one Sequence. ResetTween joins one tween per enabled parameter so they run
 * in parallel, appends the interval, loops the sequence forever and starts it now or after a
 * delay. Enabling rebuilds the sequence through RestartTween, while disabling and destroying kill
 * it and cancel any pending delayed start.
 */
using UnityEngine;
using DG.Tweening;

//----- 再生時間を持つ OverlayBlender

public class AnimatableOverlayBlender : OverlayBlender
{
  /// <summary>
  /// Settings for one animated parameter: a tween of the given duration and ease from fromValue to
  /// distValue, used only when isEnable is set.
  /// </summary>
  public abstract class AbstOverlayAnimation<T>
  {
    public bool isEnable = false;
    public float duration = 1.0f;
    public T fromValue;
    public T distValue;
    public Ease ease = Ease.Linear;

    public abstract Tween CreateTween(System.Action<T> outValue);
  }
  
  //----- 座標移動のデータ
  [System.Serializable]
  public class OverlayTransformAnimation : AbstOverlayAnimation<Vector2>
  {
    public override Tween CreateTween(System.Action<Vector2> applyFunc)
    {
      if(applyFunc == null)
      {
        return null;
      }
      
      // The getter always returns fromValue, so the tween starts from the configured value rather
      // than the value currently shown; each step is passed to applyFunc.
      var tween = DOTween.To(
        () => fromValue,
        (uv) => applyFunc(uv),
        distValue,
        duration);
      tween.SetEase(ease);
      
      return tween;
    }
  }
  
  //----- 回転のデータ
  [System.Serializable]
  public class OverlayFloatAnimation : AbstOverlayAnimation<float>
  {
    public override Tween CreateTween(System.Action<float> applyFunc)
    {
      if(applyFunc == null)
      {
        return null;
      }
      
      var tween = DOTween.To(
        () => fromValue,
        (uv) => applyFunc(uv),
        distValue,
        duration);
      tween.SetEase(ease);
      
      return tween;
    }
  }

  //----- overlayの再生に関するデータ
  [System.Serializable]
  protected class OverlayAnimation
  {
    //----- アニメーションに使うパラメータ
    [Header("座標移動(uv)")]
    public OverlayTransformAnimation slideAnimation;

    [Header("スケール")]
    public OverlayTransformAnimation scaleAnimation;

    [Header("回転")]
    public OverlayFloatAnimation rotateAnimation;

    //----- フェードのアニメーションカーブ
    public AnimationCurve animationCurve = null;
    //----- 再生終了後のインターバル
    public float animationInterval = 0.2f;
    //----- 再生開始までの待ち時間
    public float animationStartDelay = 0f;

    [System.NonSerialized] public Vector2 slideValue = Vector2.zero;
    /// <summary>
    /// Without an initializer this starts at (0,0), and since it is added to the base scale, a
    /// disabled scale animation leaves the base scale unchanged.
    /// </summary>
    [System.NonSerialized] public Vector2 scaleValue;
    [System.NonSerialized] public float rotateValue = 0.0f;

    //----- Sequenceの結果
    [System.NonSerialized] public Sequence mergedTween = null;

    //----- 各パラメータアニメーションを再生開始から始めるまでの予約ID
    [System.NonSerialized] public int? startCallId = null;

  }

  //----- animation用の格納値
  [SerializeField] private OverlayAnimation _overlayAnimation = null;

  //----- tweenを停止する
  public virtual void KillTween()
  {
    if(_overlayAnimation.mergedTween != null)
    {
      _overlayAnimation.mergedTween.Kill();
      _overlayAnimation.mergedTween = null;
    }

    if(TalsaRa.MonoBehaviourExtendSingleton<TalsaRa.DelayCaller>.HasInstance)
    {
      TalsaRa.DelayCaller.CancelCall(_overlayAnimation.startCallId);
    }
    _overlayAnimation.startCallId = null;
  }

  //----- tweenを再開する(デバッグ確認用
  [ContextMenu("RestartTween")]
  public virtual void RestartTween()
  {
    KillTween();
    
    ResetTween(_overlayAnimation);
  }
  
  protected void ResetTween(OverlayAnimation overlayAnimation)
  {
    //----- 座標移動のアニメーションの再開
    bool slideAnimationEnable =
      overlayAnimation.slideAnimation != null &&
      overlayAnimation.slideAnimation.isEnable;
    bool scaleAnimationEnable =
      overlayAnimation.scaleAnimation != null &&
      overlayAnimation.scaleAnimation.isEnable;
    bool rotateAnimationEnable =
      overlayAnimation.rotateAnimation != null &&
      overlayAnimation.rotateAnimation.isEnable;
    bool tweenEnable =
      slideAnimationEnable ||
      scaleAnimationEnable ||
      rotateAnimationEnable;
    
    // With nothing enabled no sequence is built, and the current values keep whatever they last
    // held.
    if (tweenEnable == false)
      return;
    
    if(overlayAnimation.mergedTween == null)
    {
      overlayAnimation.mergedTween = DOTween.Sequence();
    }
    
    //----- 伴うアニメーションの再初期化
    if(slideAnimationEnable)
    {
      // The value is reset to its start before the tween is registered, so frames drawn during a
      // start delay use fromValue.
      overlayAnimation.slideValue = overlayAnimation.slideAnimation.fromValue;

      _RegisterAnimation(
        overlayAnimation,
        overlayAnimation.slideAnimation,
        val => overlayAnimation.slideValue = val);
    }

    //----- 拡大縮小のアニメーションの再初期化
    if(scaleAnimationEnable)
    {
      overlayAnimation.scaleValue = overlayAnimation.scaleAnimation.fromValue;

      _RegisterAnimation(
        overlayAnimation,
        overlayAnimation.scaleAnimation,
        val => overlayAnimation.scaleValue = val
      );
    }

    //----- 回転のアニメーションの再初期化
    if(rotateAnimationEnable)
    {
      overlayAnimation.rotateValue = overlayAnimation.rotateAnimation.fromValue;

      _RegisterAnimation<float>(
        overlayAnimation,
        overlayAnimation.rotateAnimation,
        val => overlayAnimation.rotateValue = val
      );
    }
    
    // Joined tweens share the sequence start, so one loop lasts as long as the longest tween plus
    // the interval; for example, slide 1s and rotate 2s with a 0.2s interval loop every 2.2s.
    if(overlayAnimation.mergedTween != null)
    {
      if(overlayAnimation.animationInterval > 0.001f)
      {
        overlayAnimation.mergedTween.AppendInterval(
          overlayAnimation.animationInterval);
      }
      
      overlayAnimation.mergedTween.SetLoops(-1, LoopType.Restart);
      
      //----- ディレイがあったら設定して開始
      if(overlayAnimation.animationStartDelay > 0.001f)
      {
        // The lambda reads mergedTween when it fires, not when it is scheduled, and KillTween
        // cancels this call through startCallId.
        overlayAnimation.startCallId =
          TalsaRa.DelayCaller.DelayCall(
            overlayAnimation.animationStartDelay,
            () => overlayAnimation.mergedTween.Play());
      }
      else
      {
        overlayAnimation.mergedTween.Play();
      }
    }
  }
  
  #region torelance tween
  protected void _RegisterAnimation<T>(
    OverlayAnimation overlayAnimation,
    AbstOverlayAnimation<T> animationConfig,
    System.Action<T> outValue)
  {
    _RegisterAnimation(
      overlayAnimation,
      ref overlayAnimation.mergedTween,
      animationConfig,
      outValue);
  }
  /// <summary>
  /// The ref lets a sequence created here be stored back into the caller's field, and a config
  /// whose CreateTween returns null is skipped.
  /// </summary>
  protected void _RegisterAnimation<T>(
    OverlayAnimation overlayAnimation,
    ref Sequence seq,
    AbstOverlayAnimation<T> animationConfig,
    System.Action<T> outValue)
  {
    if(seq == null)
    {
      seq = DOTween.Sequence();
    }
    
    var tween = animationConfig.CreateTween(outValue);
    
    if(tween == null)
    {
      return;
    }
    
    seq.Join(tween);
  }
  #endregion

  //----- 削除された時
  protected override void OnDestroy()
  {
    KillTween();
  
    base.OnDestroy();
  }

  //----- 有効化された時
  protected override void OnEnable()
  {
    base.OnEnable();
    RestartTween();
  }

  //----- 無効化された時
  protected override void OnDisable()
  {
    base.OnDisable();
    KillTween();
  }
  
  //----- 毎フレーム後
  protected override void LateUpdate()
  {
    //----- material取得
    Material dynamicMaterial = DynamicMaterial;
    if (dynamicMaterial == null)
      return;

    // アニメーションカーブ
    float fade = _overlayAnimation.animationCurve.Evaluate(Time.time);

    // overlayMatrix1
    _UpdateOverlayMatrix(
      dynamicMaterial,
      PropertyId.OVERLAY_MATRIX,
      fade,
      _overlayAnimation.slideValue,
      _overlayAnimation.scaleValue,
      _overlayAnimation.rotateValue
      );
  }
}
