/*
 * Wraps the supporter result content in a common window with no close button. Create sets the
 * title and passes the supporter and stage on to the content.
 */
using UnityEngine;

namespace Home.Quest
{
	public class QuestResultSupporterWindow : DalnomexCommonWindowBase
	{
		private QuestResultSupporterContent _content;

		public static QuestResultSupporterWindow Create(GameObject parent, Network.SupporterInfo supporter, string stageId)
		{
			var window = Create<QuestResultSupporterWindow>(parent);

			window.SetTitle(Localize.Get("home.quest_result.support_follow_title"));
			window.SetContent(supporter, stageId);

			return window;
		}

		/// <summary>
		/// Builds _content here. SetContent needs it, so SetContent works only after OnAwake has
		/// run.
		/// </summary>
		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;
			// Medium window with a height value of 496.
			this.SetWindowSize(WindowSize.SIZE_M, 496);

			_content = QuestResultSupporterContent.Create(gameObject);
		}

		public QuestResultSupporterWindow SetContent(Network.SupporterInfo supporter, string stageId)
		{
			_content.SetContent(supporter, stageId);

			return this;
		}
	}
}
