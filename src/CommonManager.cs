using TalsaRa;

/// <summary>
/// Game-wide upkeep that outlives the scenes. Keeps whether the local settings were changed
/// without being written, and writes them when the app goes to the background or quits.
/// </summary>
public class CommonManager : MonoBehaviourExtendSingleton<CommonManager>
{
	private bool _isSaveSettingDirty = false;

	public void SetSaveSettingDirty(bool isDirty)
	{
		_isSaveSettingDirty = isDirty;
	}

	private void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			SaveSettingIfDirty();
		}
	}

	private void OnApplicationQuit()
	{
		SaveSettingIfDirty();
	}

	private void SaveSettingIfDirty()
	{
		if (_isSaveSettingDirty)
		{
			DalnomexDataManager.SaveLocalSetting();
		}
	}
}
