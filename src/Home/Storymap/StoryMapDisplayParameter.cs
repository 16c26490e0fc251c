using Dalnomex.Api;

namespace Home.Storymap
{
    /// <summary>
    /// Parameter passed to the story map screen: the character and story tab to open, where the
    /// back button returns to, and rewards to show after a story ends.
    /// </summary>
    public class StoryMapDisplayParameter : TalsaRa.IDisplayChangeParameter
    {
        public string SelectedCharacterId
        {
            get;set;
        }

        public GameEnum.StoryType SelectedStoryType
        {
            get;set;
        }

        public HomeSceneManager.DisplayState ReturnDisplay
        {
            get;set;
        }

        public RewardDto Rewards
        {
            get;set;
        }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StoryMapDisplayParameter()
		{
			// Defaults to the character story tab, returning to the character screen.
			SelectedStoryType = GameEnum.StoryType.CHARACTER;
			ReturnDisplay = HomeSceneManager.DisplayState.CHARACTER;
		}
    }
}
