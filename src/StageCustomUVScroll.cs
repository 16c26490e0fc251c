/*
 * Scrolls the renderer's texture UV offset along curves: each frame the seconds since Start,
 * scaled by speed, are fed to curveX and curveY, and the fractional results become the offset.
 */
using UnityEngine;

/// <summary>
/// 任意座標で無限にスクロールさせるスクリプト
/// </summary>
[RequireComponent(typeof(Renderer))]
public class StageCustomUVScroll : MonoBehaviour
{
  [Tooltip("1秒間の移動量")]
  public Vector2 speed;
  public AnimationCurve curveX;
  public AnimationCurve curveY;

  private Material _material;
  private float _time;

  // Use this for initialization
  void Start()
  {
    var renderer = GetComponent<Renderer>();
    if (renderer == null)
    {
      Destroy(this);
      return;
    }
    _material = renderer.material;
    _time = Time.time;
  }

  // Update is called once per frame
  void Update()
  {
    var time = Time.time - _time;
    var uv = new Vector4(1f, 1f, 0f, 0f);
    if (curveX != null)
    {
      uv.z = curveX.Evaluate(time * speed.x);
    }
    if (curveY != null)
    {
      uv.w = curveY.Evaluate(time * speed.y);
    }

    // The % keeps the sign, so 2.3 gives 0.3 but -1.25 gives -0.25.
    uv.z = uv.z % 1f;
    uv.w = uv.w % 1f;

    // スクロール
    _material.SetVector(PropertyId.MAIN_TEXTURE_UV, uv);
  }
}
