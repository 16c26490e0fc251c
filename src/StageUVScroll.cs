/*
 * Moves the main texture offset by speed per second every frame, dropping whole units so each axis
 * stays between -1 and 1.
 */
using UnityEngine;

/// <summary>
/// 空を動かすためのスクリプト
/// </summary>
[RequireComponent(typeof(Renderer))]
public class StageUVScroll : MonoBehaviour
{
  [Tooltip("1秒間の移動量")]
  public Vector2 speed;

  private Material _material;

  // Use this for initialization
  void Start()
  {
    var renderer = GetComponent<Renderer>();
    if (renderer == null)
    {
      Destroy(this);
      return;
    }
    // renderer.material gives this object its own material instance, so the scrolling does not
    // reach other users of the shared material.
    _material = renderer.material;
  }

  // Update is called once per frame
  void Update()
  {
    var offset = _material.mainTextureOffset;
    offset.x = offset.x + speed.x * Time.deltaTime;
    offset.y = offset.y + speed.y * Time.deltaTime;

    // The cast truncates toward zero, so 1.2 becomes 0.2 and -1.2 becomes -0.2.
    int x = (int)offset.x;
    if (x != 0)
    {
      offset.x = offset.x - x;
    }
    int y = (int)offset.y;
    if (y != 0)
    {
      offset.y = offset.y - y;
    }

    // スクロール
    _material.mainTextureOffset = offset;
  }
}
