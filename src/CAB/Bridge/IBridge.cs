/*
 * Declares the account, advertising and purchase operations that a bridge must offer on top of
 * IBridgeBase. Almost every operation is asynchronous: it takes a BridgeCallback and reports
 * through it rather than returning a value. The purge methods, InitPurchase and
 * GetUnfinishedServersidePurchases take no callback and act or return at once. The two
 * Func<string> setters register handlers that the bridge can call to get an id string when it
 * needs one.
 */
using System;
using CAB.DTO;

namespace CAB.Bridge {
    /// <summary>
    /// The account side (user token, device link, migrations), ads and purchases.
    /// </summary>
    public interface IBridge : IBridgeBase {
        /// <summary>
        /// Stores a handler rather than a value, so the id string can be produced at the moment the
        /// bridge asks for it.
        /// </summary>
        void SetServiceRequestsAmebaIdDelegate(Func<string> handler);
        void SetServiceRequestsAmebameIdDelegate(Func<string> handler);

        void CreateUserToken(string frmId, BridgeCallback callback);
        void CheckUserToken(BridgeCallback callback);
        void ResetUserToken(BridgeCallback callback);
        /// <summary>
        /// Takes no callback, so the caller gets no result or failure to wait for.
        /// </summary>
        void PurgeUserToken();

        void CreateDeviceLink(string id, string password, BridgeCallback callback);
        void CheckDeviceLink(BridgeCallback callback);
        void CheckDeviceLinkKey(BridgeCallback callback);
        void ApplyDeviceLink(string id, string password, BridgeCallback callback);
        void AddDeviceLink(BridgeCallback callback);
        void RemoveDeviceLink(BridgeCallback callback);
        void SwitchDeviceLink(BridgeCallback callback);
        void PurgeMigrationKey();

        void CreateUserMigration(BridgeCallback callback);
        void ApplyUserMigration(string migrationToken, BridgeCallback callback);
        void GetUserIdHash(BridgeCallback callback);
        void CreateAccountMigration(string id, string password, BridgeCallback callback);
        void ApplyAccountMigration(string id, string password, BridgeCallback callback);
        void CreateAmebaMigration(string encryptedAsId, bool overwrite, BridgeCallback callback);
        void ApplyAmebaMigration(string encryptedAsId, BridgeCallback callback);

        void GetAd(string pid, BridgeCallback callback);
        void GetAds(string[] pids, BridgeCallback callback);

        void InitPurchase();
        void GetProducts(BridgeCallback callback);
        void Purchase(string productId, string description, BridgeCallback callback);
        void InitServersidePurchase(BridgeCallback callback);
        void GetServersideProducts(BridgeCallback callback);
        void ServersidePurchase(string productId, string description, BridgeCallback callback);
        /// <summary>
        /// Same as the overload above, but also passes a tid string.
        /// </summary>
        void ServersidePurchase(string productId, string description, string tid, BridgeCallback callback);
        /// <summary>
        /// The only member here that hands back data directly, as an array of Purchase DTOs.
        /// </summary>
        Purchase[] GetUnfinishedServersidePurchases();
        void FinishServersidePurchase(string productId, BridgeCallback callback);
    }
}
