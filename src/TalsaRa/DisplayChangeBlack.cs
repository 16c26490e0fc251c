/*
 * Change logic that fades to black with CommonFadePanel, swaps the two displays while the screen
 * is covered, then fades back. The fade panel is created under the changer object, so it is
 * destroyed together with the changer once the change finishes.
 */
using System.Collections;
using UnityEngine;

namespace TalsaRa
{
    /// <summary>
    /// 画面切り替え時に暗転させるScene切り替えです。
    /// </summary>
    public class DisplayChangeBlack : DisplayChangeLogicBase
    {
        private GameObject _blackPanel;
        private float _outTime;
        private float _inTime;
        private float _waitTime;
        private int _renderQueue;

        public DisplayChangeBlack(DisplayBase from, DisplayBase to, float time, int renderQueue = 3200, IDisplayChangeParameter parameter = null) : base(from, to, parameter)
        {
            // This form uses one time for both fade out and fade in and leaves the wait at 0, so
            // CommonFadePanel gets a 0.05 s hold. For example, time 0.4 gives 0.4 / 0.4 / 0.05.
            _outTime = time;
            _inTime = time;
            _renderQueue = renderQueue;
        }

        public DisplayChangeBlack(DisplayBase from, DisplayBase to, float outTime, float inTime, float waitTime, int renderQueue = 3200, IDisplayChangeParameter parameter = null) : base(from, to, parameter)
        {
            _outTime = outTime;
            _inTime = inTime;
            _renderQueue = renderQueue;
            _waitTime = waitTime;
        }

        public override IEnumerator ChangeCoroutine(DisplayChanger changer)
        {
            UIAnchor fromAnchor = FromDisplay.GetDisplayAnchor();
            UIAnchor toAnchor = ToDisplay.GetDisplayAnchor();
            toAnchor.relativeOffset = new Vector2(1, 0f);
            fromAnchor.relativeOffset = Vector2.zero;

            yield return FromDisplay.StartCoroutine(FromDisplay.OnDisableStartCoroutine());

            //暗転が終わるまで待ってから、表示を切り替える
            bool loop = true;
            // Both callbacks only clear loop, so each of the two wait loops below ends the next
            // time either callback runs.
            var fadePanel = CommonFadePanel.Create(changer.gameObject, _renderQueue, _outTime, _inTime, _waitTime + 0.05f, () =>
            {
                loop = false;
            }, () =>
            {
                loop = false;
            });
            fadePanel.panelColor = Color.black;
            while (loop)
            {
                yield return 0;
            }

            // Paused so the panel holds while the anchors swap and the new display's enable-start
            // coroutine runs, however long that takes.
            fadePanel.Pause();

            //表示位置のアンカーをそれぞれ変更
            fromAnchor.relativeOffset = new Vector2(1, 0f);
            toAnchor.relativeOffset = Vector2.zero;

            // Called here, mid-change, which is why ChangeEnd only completes the new display.
            FromDisplay.OnDisableComplete();

            ToDisplay.Parameter = Parameter;
            yield return ToDisplay.StartCoroutine(ToDisplay.OnEnableStartCoroutine());

            loop = true;
            fadePanel.Play();
            while (loop)
            {
                yield return 0;
            }
        }

        public override void ChangeEnd(DisplayChanger changer)
        {
            ToDisplay.OnEnableComplete();
        }
    }
}
