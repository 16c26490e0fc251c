/*
 * Change logic that slides the old display off screen with a DOTween on its anchor offset. When
 * delta is large enough, it also slides the new display in from the opposite side over the same
 * time.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace TalsaRa
{

    /// <summary>
    /// 画面切り替え時にスライドさせて切り替えるScene切り替えです。
    /// Fromは左右にスライドアウトします。
    /// Toは左右からスライドインします。
    /// </summary>
    public class DisplayChangeSlide : DisplayChangeLogicBase
    {
        Ease _easeType = Ease.InOutQuart;
        float _time;
        float _delta;

        public DisplayChangeSlide(DisplayBase from, DisplayBase to, float time, float delta, IDisplayChangeParameter parameter) : base(from, to, parameter)
        {
            _time = time;
            _delta = delta;
        }

        public override IEnumerator ChangeCoroutine(DisplayChanger changer)
        {
            yield return FromDisplay.StartCoroutine(FromDisplay.OnDisableStartCoroutine());

            ToDisplay.Parameter = Parameter;
            yield return ToDisplay.StartCoroutine(ToDisplay.OnEnableStartCoroutine());

            yield return 0;

            //重いので表示を最後に移動
            UIAnchor fromAnchor = FromDisplay.GetDisplayAnchor();
            UIAnchor toAnchor = ToDisplay.GetDisplayAnchor();
            fromAnchor.relativeOffset = Vector2.zero;

            float directionX;
            // Only the sign of delta picks the direction. Zero counts as positive, so the old
            // display slides right.
            if (_delta < 0)     directionX = -1f;
            else                directionX = 1f;

            var tw = DOTween.To(() => fromAnchor.relativeOffset, (x) => fromAnchor.relativeOffset = x, new Vector2(directionX, 0), _time)
                .SetEase(_easeType);

            // The magnitude decides whether the new display slides: below about 0.71 it appears in
            // place at once. For example, delta 1 gives from 0→(1,0) and to (-1,0)→0, while delta
            // -0.5 gives from 0→(-1,0) with to shown immediately.
            if(_delta*_delta < 0.5f)
            {
                toAnchor.relativeOffset = new Vector2(0f, 0f);

            }
            else
            {
                toAnchor.relativeOffset = new Vector2(-directionX, 0f);
                DOTween.To(() => toAnchor.relativeOffset, (x) => toAnchor.relativeOffset = x, new Vector2(0, 0), _time)
                    .SetEase(_easeType);
            }

            // Only the outgoing tween is awaited, because the incoming one has the same duration
            // and ease.
            yield return tw.WaitForCompletion();
        }

        public override void ChangeEnd(DisplayChanger changer)
        {
            FromDisplay.OnDisableComplete();
            ToDisplay.OnEnableComplete();
        }
    }
}
