public class GalletecConfig
{
    //release server ip
    public const string IOS_RELEASE_SERVER_DOMAIN = "https://ios-game.example";
    public const string ANDROID_RELEASE_SERVER_DOMAIN = "http://game.example";

    public const string RELEASE_SERVER_IP = "http://203.0.113.216:80";    //original server ip
    public const string TEST_SERVER_IP = "http://203.0.113.188:2000";
    public const string NEW_VERSION_TEST_SERVER_IP = "http://203.0.113.222:2000";

    //connection host
    public const string CONNECTION_HOST = "http://game.example";

    public const string EDITOR_GAME_UID = "8591";

    /// <summary>
    /// 若要使用遊戲內指定的資源路徑 開啟這個選項(請在GameConfiguration 設定 輸入路徑 GAME_CONTENT_HOST_URL = http://xxxx.com/)
    /// </summary>
    public const bool ENABLE_DEBUG_DOWNLOAD_CONTENT_PATH = false;

    /// <summary>
    /// 開啟debug訊息資訊 只開啟關鍵的debug訊息
    /// </summary>
    public const bool ENABLE_ALL_DEBUG_LOG = false;

    /// <summary>
    /// 自動化產生 xcode project setting 設定檔
    /// </summary>
    public const bool ENABLE_AUTO_SETTING_XCODE_PROJECT = true;

    /// <summary>
    /// opencto 版本控制 開啟develop 版本
    /// </summary>
    public const bool USE_DEVELOP_ASSETBUNDLE = false;

    /// <summary>
    /// opencto 版本控制 測試機連線IP URL
    /// </summary>
    public static string TEST_ASSETBUNDLE_EVVIVIA_SERVER_CONNECT_URL { get { return GameDefine.HostSetting("GAME_ASSET_HOST", "http://203.0.113.214:8080/"); } }

    /// <summary>
    /// opencto 版本控制 正式IP URL
    /// </summary>
    public static string RELEASE_ASSETBUNDLE_EVVIVIA_SERVER_CONNECT_URL { get { return GameDefine.HostSetting("GAME_ASSET_HOST", "http://assets.example/"); } }

    /// <summary>
    /// opencto 版本控制 測試發佈遊戲版號
    /// </summary>
    public const int IOS_TEST_ASSETBUNDLE_VERSION = 901;
    /// <summary>
    /// Test and release asset versions are kept separately for each platform. Change only the pair
    /// for the build being shipped.
    /// </summary>
    public const int IOS_RELEASE_ASSETBUNDLE_VERSION = 1102;

    public const int ANDROID_TEST_ASSETBUNDLE_VERSION = 909;
    public const int ANDROID_RELEASE_ASSETBUNDLE_VERSION = 1113;

}
