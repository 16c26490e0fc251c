namespace Game
{
	/// <summary>
	/// Battle data that makes a copy of itself, typed as itself.
	/// </summary>
	public interface IParameterizedClonable<T>
	{
		T Clone();
	}
}
