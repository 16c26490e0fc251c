/// <summary>
/// Fetches the device token from GrowthPush and keeps the latest one in _token.
/// </summary>
public class GrowthbeatManager {
	
	private static string _token = string.Empty;

	/// <summary>
	/// デバイストークンを取得
	/// </summary>
	public static string GetDeviceToken()
	{
        _token = GrowthPush.GetInstance().GetDeviceToken();
		return _token;
	}
}
