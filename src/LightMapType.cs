/// <summary>
/// Time-of-day variants of a stage's lightmaps, named by the stage file's suffix (_d, _e, _n).
/// </summary>
public enum LightMapType
{
	NOON,
	EVENING,
	NIGHT,
}
