/*
 * Derives tutorial keys from PopupTutorialType names. Every enum value gets a lower-cased title
 * key. Types listed in the page count table also get page ids numbered from 1 up to their count,
 * built as a new list on each call.
 */
using System;
using System.Collections.Generic;

namespace Home
{
	/// <summary>
	/// ポップアップチュートリアルのタイトルとページの定義.
	/// タイトルは "home.popup_tutorial." + 値 で、ページは "種類名_番号" で表す.
	/// </summary>
	public static class HomePopupTutorialDefine
	{
		/// <summary>
		/// 種類ごとのタイトルのキー
		/// </summary>
		public static readonly Dictionary<PopupTutorialType, string> TUTORIAL_TITLE_DEFINE = CreateTitleDefine();

		/// <summary>
		/// 固定のページを持つ種類ごとのページ数
		/// </summary>
		private static readonly Dictionary<PopupTutorialType, int> TUTORIAL_PAGE_COUNT = new Dictionary<PopupTutorialType, int>
		{
			{ PopupTutorialType.QUEST_SELECT,		1 },
			{ PopupTutorialType.CARD_DECK,			1 },
			{ PopupTutorialType.CARD_POWERUP,		1 },
			{ PopupTutorialType.CARD_LIMITBREAK,	1 },
			{ PopupTutorialType.ABILITY,			1 },
			{ PopupTutorialType.MISSION,			1 },
			{ PopupTutorialType.TRAINING,			1 },
			{ PopupTutorialType.CHARACTER_LIST,		1 },
			{ PopupTutorialType.CHARACTER_STORY,	1 },
			{ PopupTutorialType.FAVORITE,			1 },
			{ PopupTutorialType.ARENA,				1 },
			{ PopupTutorialType.MYPAGE_VR,			1 },
			{ PopupTutorialType.MYPAGE_CHANGE_VIEW,	1 },
			{ PopupTutorialType.MAIN_END,			1 },
			{ PopupTutorialType.MAIN_BATTLE,		1 },
			{ PopupTutorialType.MAIN_TRAINING,		1 },
			{ PopupTutorialType.MAIN_VR,			1 },
			{ PopupTutorialType.END_CONTENT,		1 },
		};

		private static Dictionary<PopupTutorialType, string> CreateTitleDefine()
		{
			var define = new Dictionary<PopupTutorialType, string>();
			foreach (PopupTutorialType type in Enum.GetValues(typeof(PopupTutorialType)))
			{
				// Add throws if Enum.GetValues yields the same value twice, which happens when two
				// names share a value, and the static field would then fail to initialise.
				define.Add(type, type.ToString().ToLower());
			}
			return define;
		}

		/// <summary>
		/// 固定ページの種類のページID一覧. 定義のない種類はnull.
		/// </summary>
		public static List<string> GetTutorialDetails(PopupTutorialType type)
		{
			int count;
			if (!TUTORIAL_PAGE_COUNT.TryGetValue(type, out count))
			{
				// Types without a fixed page count return null rather than an empty list, so
				// callers must check for null.
				return null;
			}

			var details = new List<string>();
			string name = type.ToString().ToLower();
			// Pages start at 1. Example: a count of 2 for CARD_DECK would give card_deck_1 and
			// card_deck_2.
			for (int i = 1; i <= count; ++i)
			{
				details.Add(name + "_" + i);
			}
			return details;
		}
	}
}
