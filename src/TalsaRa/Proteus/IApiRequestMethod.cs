using System.Collections.Generic;

namespace TalsaRa.Proteus
{
	/// <summary>
	/// One API call inside a request: the server method, its order among the calls, and its body.
	/// </summary>
	public interface IApiRequestMethod
	{
		string method { get; }

		int sequence { get; set; }

		Dictionary<string, object> body { get; }
	}
}
