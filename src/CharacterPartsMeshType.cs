/// <summary>
/// Which mesh of a character's parts is shown: the original, the lighter LOD one, or the full
/// high one that also gets the eye effects.
/// </summary>
public enum CharacterPartsMeshType
{
	ORIGINAL,
	LOD,
	FULL_HIGH,
}
