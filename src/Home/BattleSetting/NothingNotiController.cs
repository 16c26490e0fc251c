/*
 * Shows and hides an "empty list" notice over the battle setting list, with a short alpha fade,
 * and picks its text from the current SelectState. The status flag makes Show do nothing while the
 * notice is shown and Hide do nothing while it is hidden. Both kill any running fade before they
 * start their own, and SetStatus sets the state directly without animation.
 */
using DG.Tweening;
using UnityEngine;

namespace Home.BattleSetting
{
    public class NothingNotiController : MonoBehaviour
    {
        /// <summary>
        /// Fade durations: 0.15s for fading in and 0.05s for fading out.
        /// </summary>
        const float ACTIVE_DURATION = 0.15f;
        const float INACTIVE_DURATION = 0.05f;

        [SerializeField]
        BattleSettingDisplayBase battleSettingDisplay = null;
        [SerializeField]
        UIWidget rootWidget = null;
        [SerializeField]
        UISprite baseSprite = null;
        [SerializeField]
        UILabel textLabel = null;


        /// <summary>
        /// アニメーションのシーケンス
        /// </summary>
        Sequence seq = null;

        /// <summary>
        /// Changes at the start of Show or Hide, before the fade finishes, so a repeated call
        /// during a fade is ignored.
        /// </summary>
        bool status = false;

        void Kill()
        {
            if (seq != null)
            {
                seq.Kill();
                seq = null;
            }
        }

        /// <summary>
        /// Sets the visibility at once and leaves alpha and any running fade untouched.
        /// </summary>
        public void SetStatus(bool status)
        {
            this.status = status;
            textLabel.enabled = baseSprite.enabled = status;
        }

        /// <summary>
        /// Fades the root to alpha 0, then disables the label and sprite.
        /// </summary>
        public void Hide()
        {
            if (status == false)
            {
                return;
            }

            status = false;
            Kill();
            seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => rootWidget.alpha, a => rootWidget.alpha = a, 0, INACTIVE_DURATION));
            seq.AppendCallback(() =>
            {
                textLabel.enabled = baseSprite.enabled = false;
            });
            seq.Play();
        }

        /// <summary>
        /// Sets the text and position first, then enables the parts at alpha 0 and fades them in.
        /// </summary>
        public void Show(SelectState state)
        {
            if (status == true)
            {
                return;
            }

            status = true;
            Kill();
            SetText(state);
            ResetPosition();
            textLabel.enabled = baseSprite.enabled = true;
            rootWidget.alpha = 0;
            seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => rootWidget.alpha, a => rootWidget.alpha = a, 1, ACTIVE_DURATION));
            seq.Play();
        }

        void ResetPosition()
        {
            // Centres the notice vertically on the list's view rect, with x at 0.
            var rect = battleSettingDisplay.listArea.ViewRect;
            rootWidget.transform.localPosition = new Vector3(0,rect.center.y,0);
        }
        void SetText(SelectState state)
        {

            // In STAGE, a selected stage whose quest type is TOWER gets the tower "no floor" text,
            // and any other stage gets the "nothing stage" text. RANKING and STAGE_INFO share one
            // text. AREA and every unlisted state use the "nothing area" text.
            switch (state)
            {
            case SelectState.STAGE:

                if (!string.IsNullOrEmpty(battleSettingDisplay.selectedStageId))
                {
                    var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(battleSettingDisplay.selectedStageId);
                    if (stageInfo != null && stageInfo.questType == GameEnum.StageQuestType.TOWER)
                    {
                        textLabel.text = Localize.Get("tower.floor.no_floor");
                        break;
                    }
                }
                textLabel.text = Localize.Get("home.quest_disp.nothing_stage");
                break;
            case SelectState.SUPPORT:
                textLabel.text = Localize.Get("home.quest_disp.nothing_supporter");
                break;
            case SelectState.RANKING:
            case SelectState.STAGE_INFO:
                textLabel.text = Localize.Get("tower.floor_info.no_winner");
                break;
            case SelectState.REWARD:
                textLabel.text = Localize.Get("tower.reward.no_reward");
                break;
            case SelectState.EXPIRED:
                textLabel.text = Localize.Get("tower.expire_list.message");
                break;
            case SelectState.AREA:
            default:
                textLabel.text = Localize.Get("home.quest_disp.nothing_area");
                break;


            }
        }
    }
}
