/*
 * Result window for a big boss quest, holding the result content and a single OK button.
 * SetContent titles the window with the stage name and passes the quest result to the content.
 * OpenWindow keeps the button disabled while the panel zooms in and the content plays its full
 * count-up sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Network;

namespace Home.Event
{
	// ビッグボスクエストのリザルトウィンドウ.
	public class BigBossResultWindow : DalnomexCommonWindowBase
	{
		private BigBossResultContent _content;

		// コンテンツ生成.
		public static BigBossResultWindow Create(GameObject parent)
		{
			return Create<BigBossResultWindow>(parent);
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;

			_content = BigBossResultContent.Create (this.gameObject);

			this.SetWindowSize<BigBossResultWindow>(WindowSize.SIZE_M)
				.AddButton<BigBossResultWindow>(ButtonType.SINGLE_OK, () => Close())
				.AddContents<BigBossResultWindow>(_content.gameObject)
				;
		}

		public BigBossResultWindow SetContent(QuestEndInfo info)
		{
			StageInfo stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(info.preData.stageId);
			this.SetTitle<BigBossResultWindow>(stageInfo.name);
			// isTower is left at its default of false, so this window never uses the tower width
			// or the best-score colour and arrow.
			_content.SetParam (info);
			return this;
		}

		private void SetButtonEnable(bool enable)
		{
			// ButtonList[0] is the OK button added in OnAwake, the only button added here.
			DalnomexButtonBase btn = ButtonList[0];
			btn.enabledCollider = enable;
			btn.widget.alpha = enable ? 1.0f : 0.3f;
		}

		// コンテンツアニメーションシーケンスの再生実装
		protected override IEnumerator OpenWindow()
		{
			// ボタンの無効化
			SetButtonEnable(false);

			// 表示冒頭演出
			Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeZoomIn (panel);
			seq = SetupUpdateType<Sequence> (seq);
			seq.Play ();
			yield return seq.WaitForCompletion ();

			// The button is re-enabled only after this coroutine finishes, so the window cannot be
			// closed mid-animation.
			yield return StartCoroutine (_content.startAnimation ());

			// ボタンの有効化
			SetButtonEnable(true);
		}
	}
}
