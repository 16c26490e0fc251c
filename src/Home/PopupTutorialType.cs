/*
 * Lists the popup tutorial kinds; IDs come from member names, so renaming a member changes its ID,
 * as ARENA maps to popup_arena.
 */
namespace Home
{
	/// <summary>
	/// ホーム画面で表示するポップアップチュートリアルの種類.
	/// 名前を小文字にしたものがチュートリアルID("popup_" + 名前)になる.
	/// </summary>
	public enum PopupTutorialType
	{
		QUEST_SELECT,
		CARD_DECK,
		CARD_POWERUP,
		CARD_LIMITBREAK,
		ABILITY,
		MISSION,
		TRAINING,
		CHARACTER_LIST,
		CHARACTER_STORY,
		FAVORITE,
		ARENA,
		TOWER,
		MYPAGE_VR,
		MYPAGE_CHANGE_VIEW,
		MAIN_END,
		MAIN_BATTLE,
		MAIN_TRAINING,
		MAIN_VR,
		EVENT,
		EVENT_HINT,
		TOWER_HOWTO,
		END_CONTENT,
	}
}
