/*
 * Counts an int from the last reported value to distValue, feeding each step to _UpdateValue.
 */
using DG.Tweening;
using UnityEngine;

namespace CountTween
{
    /// <summary>
    /// intをカウントアップさせるコンポーネント
    /// </summary>
    public class IntTween : AbstCountTween<int>
    {
        protected override DG.Tweening.Tweener _StartTween(int distValue, float duration)
        {
            return DOTween.To(() => _currentTweeningValue, _UpdateValue, distValue, duration);
        }
    }
}
