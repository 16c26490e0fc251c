/// <summary>
/// The game's scenes; each member's name is the name the scene is loaded by. CommonScene is
/// where the game starts (and restarts).
/// </summary>
public enum ProjectScene
{
	CommonScene,
	TitleScene,
	HomeScene,
	GameScene,
}
