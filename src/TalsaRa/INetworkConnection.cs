using System.Collections;

namespace TalsaRa
{
	/// <summary>
	/// A connection that NetworkManager starts; callers wait on WaitForCompletion and read error.
	/// </summary>
	public interface INetworkConnection
	{
		ErrorDto error { get; }

		bool isConnecting { get; }

		void Connect(NetworkManager manager);

		IEnumerator WaitForCompletion();
	}
}
