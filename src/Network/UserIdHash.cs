/*
 * Holds a user id string for the IUserIdHash interface, fixed at construction.
 */
using Dalnomex.Api;

namespace Network
{
	public class UserIdHash : IUserIdHash
	{
		public UserIdHash(string uid)
		{
			this.uid = uid;
		}

		public string uid { get; private set; }
	}
}
