/*
 * Toggle button that passes its auto state on to the story engine.
 */
namespace ScriptEngine.Story
{
	public class UIAutoButton : UIToggleButton<StoryEngine>
	{
		public void OnToggleAuto(bool isAuto)
		{
			this.Engine.OnToggleAuto(isAuto);
		}
	}
}
