/*
 * Computes the texture-space matrix and alpha for an overlay drawn over a widget and writes them
 * into a material for subclasses. The public base position, scale, rotation and alpha are combined
 * with per-call offsets in _UpdateOverlayMatrix. That method writes the result to whichever matrix
 * property ID it is given. Subclasses supply the widget size and call it, for example once per
 * frame for each overlay.
 */
using UnityEngine;
using System;

//----- フレームを利用した煙的なエフェクトや、影テクスチャなど、
//----- 各ウィジェットを覆うレイヤー描画
public abstract class AbstOverlayBlender : TalsaRa.MonoBehaviourExtend
{
  //----- overlayツールとほぼ同じです。
  //----- Object Space
  protected const float _AXIS_X     = -0.5f;
  protected const float _AXIS_Y     = -0.5f;
  
  protected const float _NEAR_ZERO  = 0.000001f;
  
  public Vector2 overlayBasePosition = Vector2.zero;
  public Vector2 overlayBaseScale = Vector3.one;
  public float overlayBaseRotation = 0.0f;
  [Range(0f, 1f)] public float overlayBaseAlpha = 1.0f;
  public abstract Vector2 TargetWidgetSize { get; }
  
  protected AbstOverlayBlender(){}
  
  protected virtual void Awake()
  {
  }
  
  protected virtual void OnDestroy()
  {
  }
  
  protected virtual void OnEnable()
  {
  }
  
  protected virtual void OnDisable()
  {
  }

  //----- マトリックスの更新
  protected void _UpdateOverlayMatrix(
    Material dynamicMaterial,
    int overlayMatrix,
    float additionalAlpha,
    Vector2 additionalPosition,
    Vector2 additionalScale,
    float additionalRotation = 0f
    )
  {
    Vector2 positionValue = overlayBasePosition + additionalPosition;
    Vector2 scaleValue = overlayBaseScale + additionalScale;
    float rotationValue = overlayBaseRotation + additionalRotation;
    
    //----- スケールがゼロ
    if (Mathf.Abs(scaleValue.x) < _NEAR_ZERO ||
      Mathf.Abs(scaleValue.y) < _NEAR_ZERO)
    {
      dynamicMaterial.SetMatrix(overlayMatrix, Matrix4x4.zero);
      return;
    }
    
    //----- widgetのサイズがゼロ
    Vector2 targetSize = TargetWidgetSize;
    if (Mathf.Abs(targetSize.x) < _NEAR_ZERO ||
      Mathf.Abs(targetSize.y) < _NEAR_ZERO)
    {
      dynamicMaterial.SetMatrix(overlayMatrix, Matrix4x4.zero);
      return;
    }
    
    // With no overlay texture the method returns without writing alpha or matrix, so the material
    // keeps its previous values.
    Texture texture_overlay = dynamicMaterial.GetTexture(PropertyId.OVERLAY_TEXTURE);
    if (texture_overlay == null)
    {
      return;
    }

    dynamicMaterial.SetFloat(
      PropertyId.OVERLAY_ALPHA,
      overlayBaseAlpha + additionalAlpha
      );
    
    const float DEGREE_TO_RADIAN = Mathf.PI / 180;
    float adjustedOffsetX, adjustedOffsetY;
    
    if (Mathf.Abs(rotationValue) < _NEAR_ZERO)
    {
      adjustedOffsetX = positionValue.x;
      adjustedOffsetY = positionValue.y;
    }
    else
    {
      adjustedOffsetX =
      Mathf.Cos(rotationValue * DEGREE_TO_RADIAN) * positionValue.x -
      Mathf.Sin(rotationValue * DEGREE_TO_RADIAN) * positionValue.y;
      adjustedOffsetY =
      Mathf.Sin(rotationValue * DEGREE_TO_RADIAN) * positionValue.x +
      Mathf.Cos(rotationValue * DEGREE_TO_RADIAN) * positionValue.y;
    }
    
    // Read right to left on a point: shift by the axis so the centre is the origin, stretch by
    // widget size over texture size, rotate, translate, then divide by scale. Example: with scale
    // (2,2), zero offset and rotation, and widget size equal to texture size, (0,0) maps to
    // (0.25,0.25) and (1,1) maps to (0.75,0.75).
    Matrix4x4 overlayMatrix_temp = Matrix4x4.identity;
    overlayMatrix_temp *= Matrix4x4.Scale(
      new Vector3(
        1.0f / scaleValue.x,
        1.0f / scaleValue.y,
        1.0f
        )
      );
    overlayMatrix_temp *= Matrix4x4.TRS(
      new Vector3(
        -adjustedOffsetX - scaleValue.x * _AXIS_X,
        -adjustedOffsetY - scaleValue.y * _AXIS_Y,
        0.0f
        ),
      Quaternion.Euler(0.0f, 0.0f, rotationValue),
      new Vector3(
        targetSize.x / texture_overlay.width,
        targetSize.y / texture_overlay.height,
        1.0f
        )
      );
    overlayMatrix_temp *= Matrix4x4.TRS(
      new Vector3(_AXIS_X, _AXIS_Y, 0.0f),
      Quaternion.identity,
      Vector3.one
      );
    
    
    dynamicMaterial.SetMatrix(overlayMatrix, overlayMatrix_temp);
  }
  
}
