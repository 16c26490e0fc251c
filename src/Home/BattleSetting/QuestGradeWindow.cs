/*
 * Shows a quest's grade result in a medium common window with a single OK button that closes it.
 * SetContent titles the window with the stage name and passes the result to the content view.
 * OpenWindow plays the fade-zoom intro, then the content's own animation, and keeps OK disabled
 * until both have finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Network;
using Home.Quest;
using TalsaRa;
using DG.Tweening;

namespace Home.BattleSetting
{
	public class QuestGradeWindow : DalnomexCommonWindowBase
	{
		protected QuestGradeContent content;
		public static new QuestGradeWindow Create(GameObject parent)
		{
			return DalnomexCommonWindowBase.Create<QuestGradeWindow>(parent);
		}
		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			// The content is created before the window is sized and filled, because AddContents
			// needs its game object.
			content = QuestGradeContent.Create(this.gameObject);
			this.SetWindowSize<QuestGradeWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.AddButton<QuestGradeWindow>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => Close())
				.AddContents<QuestGradeWindow>(content.gameObject);
		}

		/// <summary>
		/// Returns the window so calls can be chained after Create.
		/// </summary>
		public QuestGradeWindow SetContent(QuestEndInfo info) {
			StageInfo stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(info.preData.stageId);
			this.SetTitle<QuestGradeWindow>(stageInfo.name);
			content.SetParam(info, false);
			return this;
		}
		void SetButtonEnable(bool enable) {
			// Index 0 is the OK button, the only button added in OnAwake.
			DalnomexButtonBase okbtn = ButtonList[0];
			okbtn.enabledCollider = enable;
			okbtn.widget.alpha = enable ? 1f : 0.3f;
		}
		protected override IEnumerator OpenWindow()
		{
			// OK stays disabled through both animations, so the window can't be closed while the
			// gauge and cards are still animating.
			SetButtonEnable(false);
			Sequence actStart = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(panel);
			actStart = SetupUpdateType( actStart );
			actStart.Play();
			yield return actStart.WaitForCompletion(); // 開始エフェクト完了まで待機

			yield return StartCoroutine(content.startAnimation()); // ゲージとかカードのアニメーション
			SetButtonEnable(true);
		}
	}
}
