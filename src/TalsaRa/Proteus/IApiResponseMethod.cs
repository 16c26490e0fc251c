namespace TalsaRa.Proteus
{
	/// <summary>
	/// Takes its part of a response that came back for a request.
	/// </summary>
	public interface IApiResponseMethod<T>
	{
		void OnSuccess(T data);

		T DebugResponse();
	}
}
