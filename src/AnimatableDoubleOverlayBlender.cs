/*
 * Drives a second overlay with its own animation settings alongside the inherited first one, and
 * writes it to the second overlay matrix property. KillTween and RestartTween handle the second
 * sequence and then hand over to the base class for the first.
 */
using UnityEngine;
using DG.Tweening;

//----- 再生時間を持つ OverlayBlender
//----- overlayを2個同時再現することが可能

public class AnimatableDoubleOverlayBlender : AnimatableOverlayBlender
{
  //----- 2個目のoverlayのanimation
  [SerializeField]
  private OverlayAnimation _overlayAnimation2 = null;

  public AnimatableDoubleOverlayBlender() : base(){}

  //----- tweenを停止する
  public override void KillTween()
  {
    if(_overlayAnimation2.mergedTween != null)
    {
      _overlayAnimation2.mergedTween.Kill();
      _overlayAnimation2.mergedTween = null;
    }
    
    // A pending delayed start is cancelled only while the DelayCaller singleton still exists, and
    // the ID is cleared either way.
    if(TalsaRa.MonoBehaviourExtendSingleton<TalsaRa.DelayCaller>.HasInstance)
    {
      TalsaRa.DelayCaller.CancelCall(_overlayAnimation2.startCallId);
    }
    _overlayAnimation2.startCallId = null;
    
    base.KillTween();
  }
  
  //----- tweenを再開する
  public override void RestartTween()
  {
    KillTween();
    
    base.RestartTween();
    
    ResetTween(_overlayAnimation2);
  }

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
    // The base LateUpdate writes the first overlay's matrix; this adds the second one, with its
    // own curve value added to the base alpha.
    base.LateUpdate();
    
    //----- material取得
    Material dynamicMaterial = DynamicMaterial;
    if (dynamicMaterial == null)
      return;

    // アニメーションカーブ
    float fade = _overlayAnimation2.animationCurve.Evaluate(Time.time);

    // overlayMatrix2
    _UpdateOverlayMatrix(
      dynamicMaterial,
      PropertyId.OVERLAY_MATRIX_2,
      fade,
      _overlayAnimation2.slideValue,
      _overlayAnimation2.scaleValue,
      _overlayAnimation2.rotateValue
      );
  }
}
