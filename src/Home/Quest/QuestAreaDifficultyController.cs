/*
 * Shows one difficulty's title, coloured and localised by difficulty, next to either its clear
 * rate or a lock icon. Show activates the root object and sets the widgets, Hide deactivates it,
 * and EnableTitle can hide only the title afterwards.
 */
using UnityEngine;
using Network;

namespace Home.Quest
{
	public class QuestAreaDifficultyController : MonoBehaviour 
	{
		[SerializeField] private GameObject root;
		[SerializeField] private UILabel title;
		[SerializeField] private UILabel value;
		[SerializeField] private UISprite icon;

		public void Show(GameEnum.Difficulty difficulty, GameEnum.StageDifficultyStatus status, int clearRate)
		{
			root.SetActive (true);

			// Icon and percentage are never shown together: a CLOSE status shows the icon, any
			// other status shows the rate.
			icon.enabled = (status == GameEnum.StageDifficultyStatus.CLOSE);
			value.enabled = ! icon.enabled;

			title.enabled = true;
			title.color = GetColor(difficulty);
			title.text = GetTitle(difficulty);

			if (value.enabled) {
				// A clearRate of 75 shows as "75%".
				value.text = string.Format ("{0}%", clearRate);
			}
		}
		
		public void Hide()
		{
			root.SetActive (false);
		}

		public void EnableTitle(bool enable)
		{
			title.enabled = enable;
		}

		//----------------------------------------
		// Title
		//----------------------------------------
		private Color GetColor(GameEnum.Difficulty difficulty)
		{
			// Any difficulty other than HARD or HELL, NORMAL included, uses the normal colour.
			switch (difficulty) {
			case GameEnum.Difficulty.HARD:		return DalnomexLabelColor.QUEST_DIFFICULTY.HARD_BLACK;
			case GameEnum.Difficulty.HELL:		return DalnomexLabelColor.QUEST_DIFFICULTY.HELL_BLACK;
			default:							return DalnomexLabelColor.QUEST_DIFFICULTY.NORMAL_BLACK;
			}
		}
		private string GetTitle(GameEnum.Difficulty difficulty)
		{
			// As with the colour, any difficulty other than HARD or HELL uses the normal title.
			switch (difficulty) {
			case GameEnum.Difficulty.HARD:		return Localize.Get("home.card_area.expert");
			case GameEnum.Difficulty.HELL:		return Localize.Get("home.card_area.extream");
			default:							return Localize.Get("home.card_area.normal");
			}
		}
	}
}
