/*
 * Shows the result window after a tower quest. It sets the title to the stage name and passes the
 * quest end data on to its content. While the window opens, the close button is turned off. The
 * panel fades and zooms in, then the content's own animation plays, and only after that can the
 * button be pressed.
 */
using System.Collections;
using GameEnum;
using DG.Tweening;
using UnityEngine;
using Network;

namespace Home.Tower
{
    public class TowerResultWindow : DalnomexCommonWindowBase
    {
        protected TowerResultContent towerContent;

        public static TowerResultWindow Create(GameObject parent)
        {
            return Create<TowerResultWindow>(parent);
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            isShowCloseButton = false;

            towerContent = TowerResultContent.Create(gameObject);

            this
                .SetWindowSize(WindowSize.SIZE_M, 720)
                .AddButton(ButtonType.SINGLE_CLOSE, () => Close())
                .AddContents(towerContent.gameObject);
        }

        /// <summary>
        /// Returns the window itself so the call can be chained after Create.
        /// </summary>
        public TowerResultWindow SetContent(Network.QuestEndInfo questEndData)
        {
            var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(questEndData.preData.stageId);
            this.SetTitle(stageInfo.name);
            towerContent.SetRecordParam(questEndData);
            return this;
        }

        private void SetButtonEnable(bool enable)
        {
            // The only button is the single close button added in OnAwake. When disabled it
            // ignores input and is drawn at 0.3 alpha.
            var button = ButtonList[0];
            button.enabledCollider = enable;
            button.widget.alpha = enable ? 1f : 0.3f;
        }

        protected override IEnumerator OpenWindow()
        {
            SetButtonEnable(false);

            var seq = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(panel);
            seq = SetupUpdateType(seq);
            seq.Play();
            // The content animation starts only after the panel transition has finished.
            yield return seq.WaitForCompletion();

            yield return StartCoroutine(towerContent.startAnimation());

            SetButtonEnable(true);
        }
    }
}
