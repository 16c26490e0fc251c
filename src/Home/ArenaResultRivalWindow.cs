/*
 * Builds a medium-sized arena rival result dialog with no close button. OnAwake sets up the window
 * and attaches the content object; Create then sets the localized title and passes the rival and
 * average level on. SetContent uses _content, which is assigned only in OnAwake.
 */
using Network;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// @class ArenaResultRivalWindow
	/// @brief アリーナ勝利ダイアログ
	/// </summary>
	public class ArenaResultRivalWindow : DalnomexCommonWindowBase
	{
		private ArenaResultRivalContent _content = null;

		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			this.SetWindowSize<ArenaResultRivalWindow>(WindowSize.SIZE_M);
			_content = ArenaResultRivalContent.Create(gameObject);
		}

		public static ArenaResultRivalWindow Create(GameObject parent, ArenaRivalInfo rival, int averageLevel)
		{
			var dialog = Create<ArenaResultRivalWindow>(parent);
			dialog.SetTitle<ArenaResultRivalWindow>(Localize.Get("home.quest_result.rival_follow_title"));
			dialog.SetContent(rival, averageLevel);
			return dialog;
		}

		public ArenaResultRivalWindow SetContent(ArenaRivalInfo rival, int averageLevel)
		{
			_content.SetContent(rival, averageLevel);
			// Returns the same window so the call can be chained after Create.
			return this;
		}
	}
}
