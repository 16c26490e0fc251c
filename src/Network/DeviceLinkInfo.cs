/*
 * Immutable pair of the ID and password used for device linking, set only through the constructor.
 */
namespace Network
{
	public class DeviceLinkInfo : IDeviceLinkInfo
	{
		public DeviceLinkInfo(string id, string password)
		{
			this.id = id;
			this.password = password;
		}

		// 連携用ID
		public string id { get; private set; }

		// 連携用パスワード
		public string password { get; private set; }
	}
}
