/*
 * Fades a "nothing to show" notice in and out over the quest list, with text chosen by the current
 * select state. The status flag makes repeated Show or Hide calls do nothing until the state
 * flips. Kill stops any running fade before a new one starts, so two tweens never drive the alpha
 * at the same time. Show fades in over 0.15 s and Hide fades out over 0.05 s, after which the
 * label and sprite are switched off.
 */
using UnityEngine;
using DG.Tweening;

namespace Home.Quest {
    public class QuestNothingNotiController : MonoBehaviour {
        const float ACTIVE_DURATION = 0.15f;
        const float INACTIVE_DURATION = 0.05f;

        [SerializeField] QuestSelectDisplay questSelectDisplay;
        [SerializeField] UIWidget rootWidget;
        [SerializeField] UISprite baseSprite;
        [SerializeField] UILabel textLabel;

        Sequence seq;
        bool status = false;

        void Kill() {
            if (seq != null) {
                seq.Kill();
                seq = null;
            }
        }

        /// <summary>
        /// Sets visibility at once, with no tween: it neither kills a running sequence nor changes
        /// the alpha.
        /// </summary>
        public void SetStatus(bool status) {
            this.status = status;
            textLabel.enabled = baseSprite.enabled = status;
        }

        public void Hide() {
            if (!status)
                return;

            status = false;

            Kill();
            // Fades from the current alpha, so a Hide that interrupts a half-finished Show starts
            // from wherever that fade had reached.
            seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => {
                return rootWidget.alpha;
            }, (a) => {
                rootWidget.alpha = a;
            }, 0.0f, INACTIVE_DURATION));
            // The label and sprite are only disabled after the fade reaches 0, so the fade stays
            // visible.
            seq.AppendCallback(delegate () {
                textLabel.enabled = baseSprite.enabled = false;
            });
            seq.Play();
        }

        public void Show(SelectState state) {
            if (status)
                return;

            status = true;

            Kill();

            SetText(state);

            ResetPosition();

            textLabel.enabled = baseSprite.enabled = true;

            // Starts from fully transparent so every Show runs the whole 0.15 s fade-in.
            rootWidget.alpha = 0.0f;

            seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => {
                return rootWidget.alpha;
            }, (a) => {
                rootWidget.alpha = a;
            }, 1.0f, ACTIVE_DURATION));
            seq.Play();
        }

        /// <summary>
        /// Centres the notice vertically on the list area's view rect.
        /// </summary>
        void ResetPosition() {
            var rect = questSelectDisplay.listArea.ViewRect;
            rootWidget.transform.localPosition = new Vector3(0.0f, rect.center.y, 0.0f);
        }

        /// <summary>
        /// States other than AREA, STAGE and SUPPORT leave the previous text in place.
        /// </summary>
        void SetText(SelectState state) {
            switch (state) {
            case SelectState.AREA:
                textLabel.text = Localize.Get("home.quest_disp.nothing_area");
                break;
            case SelectState.STAGE:
                textLabel.text = Localize.Get("home.quest_disp.nothing_stage");
                break;
            case SelectState.SUPPORT:
                textLabel.text = Localize.Get("home.quest_disp.nothing_supporter");
                break;
            }
        }
    }
}
