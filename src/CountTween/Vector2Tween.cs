/*
 * Tweens a Vector2 from the current tweening value to distValue over duration, passing each step
 * to _UpdateValue.
 */
using DG.Tweening;
using UnityEngine;

namespace CountTween
{
  public class Vector2Tween : AbstCountTween<Vector2>
  {
    protected override Tweener _StartTween(Vector2 distValue, float duration)
    {
      return DOTween.To(() => _currentTweeningValue, _UpdateValue, distValue, duration);
    }
  }
}
