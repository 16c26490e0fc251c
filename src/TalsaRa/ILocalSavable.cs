namespace TalsaRa
{
	/// <summary>
	/// Marks a class that LocalSaveManager may write to and read from a local file.
	/// </summary>
	public interface ILocalSavable
	{
	}
}
