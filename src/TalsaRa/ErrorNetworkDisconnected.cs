namespace TalsaRa
{
	/// <summary>
	/// プロキシで接続できない
	/// /WEBからステータスコードが0
	/// WEBでname resolution errorになる
	/// </summary>
	public class ErrorNetworkDisconnected : ErrorDto
	{
		public ErrorNetworkDisconnected ()
		{
			// One code covers both a missing network and an unreachable host.
			code = NetworkErrorCode.CLIENT_SERVER_NOT_FOUND;
			message = "NetworkDisconnected or Server not found";
			detail = "ネットワーク接続がされていない";
		}
	}
}
