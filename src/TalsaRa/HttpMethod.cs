namespace TalsaRa
{
	/// <summary>
	/// HTTP method of a Proteus connection. GET sends no body; POST sends the serialized body.
	/// </summary>
	public enum HttpMethod
	{
		GET,
		POST,
	}
}
