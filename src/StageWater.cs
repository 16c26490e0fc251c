/*
 * Animates two wave offsets on this renderer's water material. Each frame the game time, divided
 * by 20 and multiplied by the material's _WaveScale, is fed to one curve per wave. The curve
 * results scale wave1Speed and wave2Speed, which are wrapped into 0..1 and written together as one
 * vector to _WaveOffset.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 水マテリアルの制御を行うスクリプト
/// </summary>
[RequireComponent(typeof(Renderer))]
public class StageWater : MonoBehaviour
{
  public Vector2 wave1Speed = new Vector2(19.0f, 9.0f);
  public Vector2 wave2Speed = new Vector2(-16.0f, -7.0f);
  public AnimationCurve wave1Curve;
  public AnimationCurve wave2Curve;

  private Material _material;

  private static class StagePropertyID
  {
    public static readonly int SPEED_ID = Shader.PropertyToID("WaveSpeed");
    public static readonly int SCALE_ID = Shader.PropertyToID("_WaveScale");
    public static readonly int OFFSET_ID = Shader.PropertyToID("_WaveOffset");
  }

  // Use this for initialization
  void Awake()
  {
    var renderer = GetComponent<Renderer>();
    if (renderer == null)
    {
      Destroy(this);
      return;
    }
    // Awake takes the renderer's own material instance, which Update then reads and writes every
    // frame.
    _material = renderer.material;
  }

  bool RegisterRenderer()
  {
    var renderer = GetComponent<Renderer>();
    if (GameCameraController.HasInstance)
    {
      var postTransparent = GameCameraController.Instance.GetPostTransparent();
      if (postTransparent != null)
      {
        postTransparent.RegisterRenderer(renderer);
        renderer.enabled = false;
        return true;
      }
    }
    return false;
  }

  void UnRegisterRenderer()
  {
    var renderer = GetComponent<Renderer>();
    if (GameCameraController.HasInstance)
    {
      var postTransparent = GameCameraController.Instance.GetPostTransparent();
      postTransparent.UnRegisterRenderer(renderer);
      renderer.enabled = true;
    }
  }

  IEnumerator Start()
  {
    yield break;
  }

  // Update is called once per frame
  void Update()
  {
    var scale = _material.GetFloat(StagePropertyID.SCALE_ID);
    // Example: with a scale of 2 at 10 s of game time, both curves are sampled at 10 / 20 * 2 = 1.
    var time = Time.time / 20.0f * scale;

    var vector1 = wave1Speed;
    var vector2 = wave2Speed;
    vector1 *= wave1Curve.Evaluate(time);
    vector2 *= wave2Curve.Evaluate(time);

    // Mathf.Repeat wraps negatives upward, so wave2's -16 * 0.5 = -8 becomes 0 and -0.3 becomes
    // 0.7.
    vector1.x = Mathf.Repeat(vector1.x, 1.0f);
    vector1.y = Mathf.Repeat(vector1.y, 1.0f);

    vector2.x = Mathf.Repeat(vector2.x, 1.0f);
    vector2.y = Mathf.Repeat(vector2.y, 1.0f);

    _material.SetVector(StagePropertyID.OFFSET_ID, new Vector4(vector1.x, vector1.y, vector2.x, vector2.y));
  }
}
