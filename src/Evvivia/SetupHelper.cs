using UnityEngine;

namespace Evvivia
{
    /// <summary>
    /// Sets up the asset framework once at start-up, for the asset server and version of this
    /// platform in GalletecConfig, and lives on through scene changes. Scenes wait on IsReady
    /// before loading assets.
    /// </summary>
    public sealed class SetupHelper : MonoBehaviour
    {
        public static SetupHelper Instance { get; private set; }

        public static bool HasInstance
        {
            get { return Instance != null; }
        }

        [SerializeField]
        private EvviviaSettings _settings = new EvviviaSettings();

        /// <summary>
        /// True once the framework is set up and its cache is ready.
        /// </summary>
        public bool IsReady
        {
            get { return EvviviaManager.Internal.IsReady; }
        }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            var isIos = Application.platform == RuntimePlatform.IPhonePlayer;
            _settings.appId = isIos ? "ios" : "android";
            if (GalletecConfig.USE_DEVELOP_ASSETBUNDLE)
            {
                _settings.serverUrl = GalletecConfig.TEST_ASSETBUNDLE_EVVIVIA_SERVER_CONNECT_URL;
                _settings.version = isIos ? GalletecConfig.IOS_TEST_ASSETBUNDLE_VERSION : GalletecConfig.ANDROID_TEST_ASSETBUNDLE_VERSION;
            }
            else
            {
                _settings.serverUrl = GalletecConfig.RELEASE_ASSETBUNDLE_EVVIVIA_SERVER_CONNECT_URL;
                _settings.version = isIos ? GalletecConfig.IOS_RELEASE_ASSETBUNDLE_VERSION : GalletecConfig.ANDROID_RELEASE_ASSETBUNDLE_VERSION;
            }
            EvviviaManager.Setup(_settings);
        }
    }
}
