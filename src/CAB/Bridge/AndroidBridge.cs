/*
 * Implements the bridge interfaces on Android by reaching Java through Unity's JNI wrappers. Small
 * static helpers fetch a Java static field, the current Unity activity and a resource id, and
 * dispose the Java references they open along the way. GetProducts combines two of these helpers
 * and passes a CabCallback proxy, through which Java returns a result string and an error string
 * to the caller's BridgeCallback. RegisterLocalNotification resolves an icon resource id and
 * caches the default one in a static field.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using ActionLog = CAB.DTO.ActionLog;
using System.Collections.Generic;
using CAB.DTO;
using System.Collections;
using System.Linq;

namespace CAB.Bridge {
    /// <summary>
    /// Android implementation of the bridge: the SDK's native side answers through a CabCallback.
    /// The product list is asked of the SDK's purchase module; the account, ad and other purchase
    /// operations have empty bodies and never invoke their callbacks.
    /// </summary>
    public class AndroidBridge : IBridgeBase, IBridge, IAndroidBridge {
        /// <summary>
        /// One instance is created per request; it keeps the BridgeCallback it was given and
        /// forwards completions to it.
        /// </summary>
        class CabCallback : AndroidJavaProxy {
            private BridgeCallback callback;

            public CabCallback(BridgeCallback callback) : base("jp.co.cyberagent.base.bridge.Callback") {
                this.callback = callback;
            }

            /// <summary>
            /// The method name is not checked, so any call reaching this overload counts as a
            /// completion. Argument 0 is ignored, and arguments 1 and 2 are cast to the result and
            /// error strings, so fewer than three arguments throws IndexOutOfRangeException. A null
            /// callback returns before args are read.
            /// </summary>
            public override AndroidJavaObject Invoke(string methodName, object[] args) {
                if(callback == null)
                    return null;

                callback((string)args[1], (string)args[2]);
                return null;
            }
        }

        private const string DummyDekaConfig = "APP_ID=cab\nCLIENT_ID=cab\nSCOPE=cab\nSCHEME_SUFFIX=cab\nMODE=\nUSER_AGENT=\nIS_DEBUG=false";

        /// <summary>
        /// Shared by all instances. 0 means not looked up yet, but getIdentifier also returns 0 for
        /// a missing resource, so a failed lookup is repeated on the next call.
        /// </summary>
        static int appIcon = 0;

        private bool isConsuming = false;
        private Dictionary<string, Purchase> transactionDic = new Dictionary<string, Purchase>(1);
        private Queue<KeyValuePair<string, BridgeCallback>> consumeQueue =
            new Queue<KeyValuePair<string, BridgeCallback>>(3);

        /// <summary>
        /// Disposes the class reference before returning; a returned AndroidJavaObject belongs to
        /// the caller, which is why the callers here wrap it in using.
        /// </summary>
        private static T GetStatic<T>(String clazz, String field) {
            T ret;
            using(var clz = new AndroidJavaClass(clazz)) {
                ret = clz.GetStatic<T>(field);
            }
            return ret;
        }

        private static AndroidJavaObject GetActivity() {
            return GetStatic<AndroidJavaObject>("com.unity3d.player.UnityPlayer", "currentActivity");
        }

        /// <summary>
        /// The activity reference is released once resources and package name are read.
        /// Resources.getIdentifier returns 0 when the package has no resource of that name and
        /// type.
        /// </summary>
        private static int GetIdentifier(string name, string type) {
            AndroidJavaObject resources;
            string packageName;

            using(var activity = GetActivity()) {
                resources = activity.Call<AndroidJavaObject>("getResources");
                packageName = activity.Call<string>("getPackageName");
            }

            using(resources) {
                return resources.Call<int>("getIdentifier", name, type, packageName);
            }
        }

        /// <summary>
        /// Any value other than the two handled ones throws NotImplementedException; the caller
        /// must dispose the returned Java object.
        /// </summary>
        private static AndroidJavaObject ConvertEnvironment(Environment env) {
            switch(env) {
            case Environment.Production:
                return GetStatic<AndroidJavaObject>("jp.co.cyberagent.base.Base$Environment", "PRODUCT");
            case Environment.Staging:
                return GetStatic<AndroidJavaObject>("jp.co.cyberagent.base.Base$Environment", "STAGING");
            }
            throw new NotImplementedException();
        }

        public string DeviceId {
            get { return string.Empty; }
        }

        public string UserToken {
            get { return string.Empty; }
        }

        public string MigrationKey {
            get { return string.Empty; }
        }

        public string GooglePlayPublicKey {
            get; set;
        }

        public void SetServiceRequestsAmebaIdDelegate(Func<string> handler) {
        }

        public void SetServiceRequestsAmebameIdDelegate(Func<string> handler) {
        }

        public void Init(string appId, string mineId, Environment env, BridgeCallback callback)
        {
        }

        public void CreateUserToken(string frmId, BridgeCallback callback)
        {
        }

        public void CheckUserToken(BridgeCallback callback)
        { 
        }

        public void ResetUserToken(BridgeCallback callback)
        {
        }

        public void PurgeUserToken()
        {
        }

        public void CreateDeviceLink(string id, string password, BridgeCallback callback)
        {
        }

        public void CheckDeviceLink(BridgeCallback callback)
        {
        }

        public void CheckDeviceLinkKey(BridgeCallback callback)
        {
        }

        public void ApplyDeviceLink(string id, string password, BridgeCallback callback)
        {
        }

        public void AddDeviceLink(BridgeCallback callback)
        {
        }

        public void RemoveDeviceLink(BridgeCallback callback)
        {
        }

        public void SwitchDeviceLink(BridgeCallback callback)
        {
        }

        public void PurgeMigrationKey() {
        }

        public void CreateUserMigration(BridgeCallback callback)
        {
        }

        public void ApplyUserMigration(string migrationToken, BridgeCallback callback)
        {
        }

        public void GetUserIdHash(BridgeCallback callback)
        {
        }

        public void CreateAccountMigration(string id, string password, BridgeCallback callback)
        {
        }

        public void ApplyAccountMigration(string id, string password, BridgeCallback callback)
        {
        }

        public void CreateAmebaMigration(string encryptedAsId, bool overwrite, BridgeCallback callback)
        {
        }

        public void ApplyAmebaMigration(string encryptedAsId, BridgeCallback callback)
        {
        }

        public void CreateGoogleMigration(string encryptedGoogleId, bool overwrite, BridgeCallback callback)
        {
        }

        public void ApplyGoogleMigration(string encryptedGoogleId, BridgeCallback callback)
        {
        }

        public void CreateGooglePlayMigration(string authCode, bool overwrite, BridgeCallback callback)
        {
        }

        public void ApplyGooglePlayMigration(string authCode, BridgeCallback callback)
        {
        }

        public void CheckGooglePlayMigration(string authCode, BridgeCallback callback)
        {
        }

        public void RemoveGooglePlayMigration(string authCode, bool force, BridgeCallback callback)
        {
        }

        public void GetAd(string pid, BridgeCallback callback)
        {
        }

        public void GetAds(string[] pids, BridgeCallback callback)
        {
        }

        public void AddActionLog(ActionLog dto, BridgeCallback callback)
        {
        }

        public void InitPurchase() {
        }

        public void GetProducts(BridgeCallback callback)
        {
            // Both Java references are released after the call, while the CabCallback proxy is
            // created outside any using block and is not disposed here.
            using(var purchase = GetStatic<AndroidJavaObject>("jp.co.cyberagent.base.Base", "purchase"))
            using(var activity = GetActivity()) {
                purchase.Call("getProducts", activity, new CabCallback(callback));
            }
        }

        public void Purchase(string productId, string description, BridgeCallback callback)
        {
        }

        private void OnActivityResult(int requestCode, int resultCode, AndroidJavaObject data) {
        }

        public void InitServersidePurchase(BridgeCallback callback)
        {
        }

        public void GetServersideProducts(BridgeCallback callback)
        {
        }

        public void ServersidePurchase(string productId, string description, BridgeCallback callback)
        {
        }

        public void ServersidePurchase(string productId, string description, string tid, BridgeCallback callback)
        {
        }

        public Purchase[] GetUnfinishedServersidePurchases()
        {
            // ToArray copies the values into a new array, so callers cannot change the dictionary
            // through it. An empty dictionary yields an empty array, and the order follows
            // dictionary enumeration, which is not guaranteed.
            return transactionDic.Values.ToArray();
        }

        private void OnServersideActivityResult(int requestCode, int resultCode, AndroidJavaObject data) {
        }

        public void FinishServersidePurchase(string productId, BridgeCallback callback)
        {
        }

        public int RegisterLocalNotification(DateTime date, string body, string title = "", string smallIcon = "") {
            int id = 0;

            // A null or empty smallIcon selects the default app_icon drawable, which is looked up
            // once and then cached; a named icon is looked up on every call. For example, a first
            // call with "" stores the nonzero id it finds, and later default calls skip
            // GetIdentifier.
            if(string.IsNullOrEmpty(smallIcon)) {
                if(appIcon == 0) {
                    appIcon = GetIdentifier("app_icon", "drawable");
                }
                id = appIcon;
            } else {
                id = GetIdentifier(smallIcon, "drawable");
            }

            // A zero id means the drawable was not found. The warning shows the requested name,
            // which is empty when the default app_icon was the one missing.
            if(id == 0) {
                Debug.LogWarning("Couldn't find icon id for name: " + smallIcon);
            }

            int ret = -1;

            // The lambda captures ret, so running it with a numeric result would overwrite -1.
            // int.Parse throws FormatException on a non-numeric result, and a non-null error is
            // only logged, which leaves ret unchanged.
            BridgeCallback callback = 
                (string result, string error)=> {
                    if(error != null) {
                        Debug.Log(error);
                    } else {
                        ret = int.Parse(result);
                    }
                };

            return ret;
        }

        public void CancelAllLocalNotification(bool clearIosBadge = false) {
        }
    }
}
