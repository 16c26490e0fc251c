using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// アカウント引き継ぎ.
	/// </summary>
	public class AccountMigrationInfo : IAccountMigrationInfo
	{
		/// <summary>
		/// Holds the id and password used for account migration. Both are set once and are
		/// read-only afterwards.
		/// </summary>
		public AccountMigrationInfo(string id, string password)
		{
			this.id = id;
			this.password = password;
		}

		/// <summary>
		/// ID
		/// </summary>
		public string id { get; private set; }
		/// <summary>
		/// パスワード
		/// </summary>
		public string password { get; private set; }
	}
}
