using UnityEngine;

namespace CAB
{
    /// <summary>
    /// The SDK's settings asset, loaded from Resources at SybeVik.SETTINGS_ASSET.
    /// </summary>
    public class Settings : ScriptableObject
    {
        public string appId;
        public string mineId;
        public string googlePlayPublicKey;
    }
}
