/*
 * Counts a float from the last reported value to distValue, feeding each step to _UpdateValue.
 */
using DG.Tweening;
using UnityEngine;

namespace CountTween
{
    /// <summary>
    /// floatをカウントアップさせるコンポーネント
    /// </summary>
    public class FloatTween : AbstCountTween<float>
    {
        protected override DG.Tweening.Tweener _StartTween(float distValue, float duration)
        {
            return DOTween.To(() => _currentTweeningValue, _UpdateValue, distValue, duration);
        }
    }

}
