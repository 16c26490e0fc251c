/*
 * Common window without a close button or message that hosts the stage drop list. Create passes
 * the drops straight to the content, which is built in OnAwake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Home.Quest
{
	public class QuestStageDropWindow : DalnomexCommonWindowBase
	{
		private QuestStageDropContent _content;

		public static QuestStageDropWindow Create(GameObject parent, List<Network.QuestStageDropInfo> dropInfos)
		{
			var window = Create<QuestStageDropWindow>(parent);
			window.SetContent(dropInfos);

			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;
			// The message is set to an empty string, which leaves room for the list.
			this.SetWindowSize(WindowSize.SIZE_L)
				.SetMessage(string.Empty);

			_content = QuestStageDropContent.Create(gameObject);
		}

		public QuestStageDropWindow SetContent(List<Network.QuestStageDropInfo> dropInfos)
		{
			_content.SetContent(dropInfos);
			return this;
		}
	}
}
