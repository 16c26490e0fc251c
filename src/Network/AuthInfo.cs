/*
 * Holds the given token and exposes it read-only through IAuthInfo.
 */
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// 認証情報
	/// </summary>
	public class AuthInfo : IAuthInfo
	{
		public AuthInfo(string token)
		{
			this.token = token;
		}
		public string token { get; private set; }
	}
}
