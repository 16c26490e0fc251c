namespace CAB.Bridge {
    /// <summary>
    /// The bridge on Android: adds the Google and Google Play account migrations and the key that
    /// checks Google Play purchases.
    /// </summary>
    public interface IAndroidBridge : IBridge {
        string GooglePlayPublicKey { get; set; }

        void CreateGoogleMigration(string encryptedGoogleId, bool overwrite, BridgeCallback callback);
        void ApplyGoogleMigration(string encryptedGoogleId, BridgeCallback callback);
        void CreateGooglePlayMigration(string authCode, bool overwrite, BridgeCallback callback);
        void ApplyGooglePlayMigration(string authCode, BridgeCallback callback);
        void CheckGooglePlayMigration(string authCode, BridgeCallback callback);
        void RemoveGooglePlayMigration(string authCode, bool force, BridgeCallback callback);
    }
}
