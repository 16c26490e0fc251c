/*
 * Carries the character to preselect and the screen the back button should return to when
 * switching to the end-content story screen; ReturnDisplay defaults to CHARACTER.
 */
namespace Home.Storymap
{
    public class EndContentStoryMapDisplayParameter : TalsaRa.IDisplayChangeParameter
    {
		//===================================================================
		// プロパティ
		//===================================================================
        public string SelectedCharacterId
        {
            get;set;
        }

        public HomeSceneManager.DisplayState ReturnDisplay
        {
            get;
            set;
        }

		//===================================================================
		// 描画メソッド
		//===================================================================
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EndContentStoryMapDisplayParameter()
		{
			ReturnDisplay = HomeSceneManager.DisplayState.CHARACTER;
		}
    }
}
