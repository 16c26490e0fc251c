/*
 * Change logic that runs both displays' start hooks, then in one step moves the old display one
 * width to the left and the new one to offset 0.
 */
using System.Collections;
using UnityEngine;

namespace TalsaRa
{
    /// <summary>
    /// シーン切り替えが瞬時に行われるクラスです。
    /// </summary>
    public class DisplayChangeQuick : DisplayChangeLogicBase
    {

        public DisplayChangeQuick(DisplayBase from, DisplayBase to, IDisplayChangeParameter parameter) : base(from, to, parameter)
        {
        }

        public override IEnumerator ChangeCoroutine(DisplayChanger changer)
        {
            yield return FromDisplay.StartCoroutine(FromDisplay.OnDisableStartCoroutine());

            ToDisplay.Parameter = Parameter;
            yield return ToDisplay.StartCoroutine(ToDisplay.OnEnableStartCoroutine());

            //重いので表示を最後に移動
            //表示位置のアンカーをそれぞれ変更
            UIAnchor fromAnchor = FromDisplay.GetDisplayAnchor();
            UIAnchor toAnchor = ToDisplay.GetDisplayAnchor();
            fromAnchor.relativeOffset = new Vector2(-1f, 0f);
            toAnchor.relativeOffset = Vector2.zero;

            // Waits one frame after the anchor move before the change counts as finished.
            yield return 0;
        }

        public override void ChangeEnd(DisplayChanger changer)
        {
            FromDisplay.OnDisableComplete();
            ToDisplay.OnEnableComplete();
        }
    }
}
