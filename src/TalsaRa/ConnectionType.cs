namespace TalsaRa
{
	/// <summary>
	/// Body format of a Proteus connection; ProteusConnectionParams picks the content type from it
	/// (JSON: application/json, MESSAGEPACK: application/x-msgpack).
	/// </summary>
	public enum ConnectionType
	{
		JSON,
		MESSAGEPACK,
	}
}
