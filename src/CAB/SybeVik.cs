/*
 * Exposes the SDK's static API to Unity game code and forwards most calls to a single platform
 * bridge created in the static constructor. Asynchronous calls wrap the caller's success and error
 * delegates in a BridgeCallback, which parses the bridge's JSON result or error and queues the
 * delegate in CallbackPool. The MonoBehaviour that Init creates drains that pool with CallAll each
 * frame. Purchase calls are routed by the mode chosen in InitPurchase or InitServersidePurchase.
 * Focus and quit events time each active session and report its length to the bridge.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using CAB.Bridge;
using CAB.DTO;

using Debug = UnityEngine.Debug;

namespace CAB
{
public class SybeVik : MonoBehaviour
{
    public static readonly string VERSION = "1.2.2";

    public static readonly string SETTINGS_ASSET = "CAB/Settings";

    /// <summary>
    /// Assigned in the static constructor. Every forwarding member, including those of the nested
    /// classes, reads it.
    /// </summary>
    private static IAndroidBridge bridge;
    /// <summary>
    /// Holds the same object as bridge when that bridge also implements IMineBridge, and null
    /// otherwise. When it is null, focus changes are ignored and no session length is reported.
    /// </summary>
    private static IMineBridge mineBridge;

    /// <summary>
    /// Raised from OnApplicationPause. Being private, it can only be subscribed inside this class.
    /// The empty initial handler lets it be raised with no subscribers.
    /// </summary>
    event Action<bool> OnApplicationPauseEvent = (bool a) => { return; };
    /// <summary>
    /// Raised at the end of OnApplicationQuit, after the session length has been reported. The
    /// empty initial handler lets it be raised with no subscribers.
    /// </summary>
    public event Action OnApplicationQuitEvent = () => { return; };

    /// <summary>
    /// Measures the current active session. Whether it is running marks whether a session is still
    /// open, which OnApplicationFocus and OnApplicationStop use so that a session is not reported
    /// twice.
    /// </summary>
    private static Stopwatch activeTimer;

    /// <summary>
    /// Starts timing at app load so the first focus-loss can report the first session's length,
    /// and the poller that runs the bridge's queued results, also before any Init.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnRuntimeInitialized()
    {
        // start active timer
        activeTimer = new Stopwatch();
        activeTimer.Start();
        CallbackPoller.Create();
    }

    /// <summary>
    /// Runs before the first use of any static member, including the activeTimer access in
    /// OnRuntimeInitialized. This guarantees bridge exists before Init or any forwarding call.
    /// </summary>
    static SybeVik()
    {
        // create bridge
        if (bridge == null)
        {
            bridge = new AndroidBridge();
        }
        mineBridge = bridge as IMineBridge;
    }

    public static SybeVik Instance { get; private set; }

    public static string DeviceId
    {
        get
        {
            return bridge.DeviceId;
        }
    }

    public static string UserToken
    {
        get
        {
            return GalleTec.API.GetUserInfo().token;
        }
    }

    public static bool DisableLocalNotification { get; set; }

    /// <summary>
    /// Builds the bridge callback for calls that have no result. A non-empty error string takes
    /// precedence over any result and is parsed into Error, giving null if it is not valid JSON,
    /// for errorCallback. Otherwise callback is queued and the result text is ignored. In both
    /// cases the delegate goes to CallbackPool rather than being invoked here.
    /// </summary>
    private static BridgeCallback CreateCallbackAction(Action callback, Action<Error> errorCallback)
    {
        return new BridgeCallback((result, error) =>
        {
            if (!string.IsNullOrEmpty(error))
            {
                CallbackPool.AddToPool(errorCallback, JsonParser.ParseJson<Error>(error));
            }
            else
            {
                CallbackPool.AddToPool(callback);
            }
        });
    }

    /// <summary>
    /// Follows the same error rule as the overload above. On success, the raw result string runs
    /// through resultConverter when the bridge answers, and only the converted value is queued.
    /// TError lets purchase calls receive PurchaseError instead of Error.
    /// </summary>
    private static BridgeCallback CreateCallbackAction<TResult, TError>(Action<TResult> callback,
        Action<TError> errorCallback, Func<string, TResult> resultConverter) where TError : Error
    {
        return new BridgeCallback((result, error) =>
        {
            if (!string.IsNullOrEmpty(error))
            {
                CallbackPool.AddToPool(errorCallback, JsonParser.ParseJson<TError>(error));
            }
            else
            {
                CallbackPool.AddToPool(callback, resultConverter(result));
            }
        });
    }

    /// <summary>
    /// Supplies the default converter, which JSON-parses the result into TResult. The class
    /// constraint matches ParseJson, which returns null when parsing fails.
    /// </summary>
    private static BridgeCallback CreateCallbackAction<TResult, TError>(Action<TResult> callback,
        Action<TError> errorCallback)
        where TResult : class
        where TError : Error
    {
        return CreateCallbackAction(callback, errorCallback, (result) => JsonParser.ParseJson<TResult>(result));
    }

    /// <summary>
    /// Parses the result as UserToken JSON and hands the caller only user.token. An unparsable
    /// result gives null.
    /// </summary>
    private static BridgeCallback CreateUserTokenCallbackAction(Action<string> callback, Action<Error> errorCallback)
    {
        return CreateCallbackAction(callback, errorCallback, (result) =>
        {
            var userToken = JsonParser.ParseJson<UserToken>(result);
            return userToken == null ? null : userToken.user.token;
        });
    }

    /// <summary>
    /// Parses migration results as UserMigration JSON and hands the caller only migration.token, or
    /// null when the body cannot be parsed.
    /// </summary>
    private static BridgeCallback CreateMigrationTokenCallbackAction(Action<string> callback, Action<Error> errorCallback)
    {
        return CreateCallbackAction(callback, errorCallback, (result) =>
        {
            var migration = JsonParser.ParseJson<UserMigration>(result);
            return migration == null ? null : migration.migration.token;
        });
    }

    public static void SetServiceRequestsAmebaIdDelegate(Func<string> handler)
    {
        bridge.SetServiceRequestsAmebaIdDelegate(handler);
    }

    public static void SetServiceRequestsAmebameIdDelegate(Func<string> handler)
    {
        bridge.SetServiceRequestsAmebameIdDelegate(handler);
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public static void Init(Environment env, Action callback, Action<Error> errorCallback)
    {
        // Loads the Settings asset from Resources at "CAB/Settings". When it is missing,
        // errorCallback is invoked immediately with code 1 and the localhost domain instead of
        // being queued, and the bridge is never initialized.
        var txt = Resources.Load<Settings>(SETTINGS_ASSET);
        if(txt == null) {
            errorCallback(new Error(1, "Not found asset of CAB settings at: " + SETTINGS_ASSET));
            return;
        }

        Init(txt, env, callback, errorCallback);
    }

    public static void Init(Settings settings, Environment env, Action callback, Action<Error> errorCallback)
    {
        // The public key is stored on the bridge before bridge.Init runs.
        GooglePlayPublicKey = settings.googlePlayPublicKey;
        Init(settings.appId, settings.mineId, env, callback, errorCallback);
    }

    public static void Init(string appId, string mineId, Environment env, Action callback, Action<Error> errorCallback)
    {
        // Managerが無ければインスタンスを作成
        if (Instance == null)
        {
            // Creates the "CAB" GameObject only on the first Init, or after OnDestroy has cleared
            // Instance. DontDestroyOnLoad keeps it, and the Update that drains CallbackPool, alive
            // across scene loads. Repeated Init calls reuse the object and only re-run
            // bridge.Init.
            var manager = new GameObject("CAB");
            Instance = manager.AddComponent<SybeVik>();
            DontDestroyOnLoad(manager);
        }

        // Initialization has no result value. The caller learns the outcome only through the
        // queued callback or the parsed Error.
        bridge.Init(appId, mineId, env, CreateCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// CAB トークンの作成.
    /// </summary>
    /// <param name="callback">Finish callback. Returns user token as params.</param>
    /// <param name="errorCallback">Error callback.</param>
    /// <remarks>通信は暗号化されます.</remarks>
    public static void CreateUserToken(string frmId, Action<string> callback, Action<Error> errorCallback)
    {
        if (frmId == null)
        {
            // A null frmId is sent as an empty string, so the bridge does not receive null from
            // this call.
            frmId = string.Empty;
        }

        bridge.CreateUserToken(frmId, CreateUserTokenCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// ユーザートークンの検証.
    /// </summary>
    /// <param name="callback">Finish callback. Returns whether the process was successful.</param>
    /// <param name="errorCallback">Error callback.</param>
    public static void CheckUserToken(Action callback, Action<Error> errorCallback)
    {
        bridge.CheckUserToken(CreateCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// ローカルに保持しているユーザートークンを新規AMEBA IDでリセットする.
    /// 新規に作成するユーザートークンは新規AMEBA IDに紐づくものとなる.
    /// イベント報酬獲得状態もリセットされる為、リセットを行いたい場合は端末に保管されている古いスクショは削除しておくことを推奨.
    /// </summary>
    /// <param name="callback">Finish callback. Returns user token as params.</param>
    /// <param name="errorCallback">Error callback.</param>
    /// <remarks>通信は暗号化されます.</remarks>
    public static void ResetUserToken(Action<string> callback, Action<Error> errorCallback)
    {
        bridge.ResetUserToken(CreateUserTokenCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// 全てのユーザートークン情報を削除します.
    /// すなわち、AMEBA IDのログアウトを行います.
    /// </summary>
    public static void PurgeUserToken()
    {
        // Takes no callback, so nothing is queued and the caller gets no completion signal.
        bridge.PurgeUserToken();
    }

    /// <summary>
    /// ユーザー間の引継ぎを行う
    /// 引継ぎ元の端末で引継ぎトークンを発行する.
    /// </summary>
    /// <param name="callback">Finish callback. Returns user migration token as params.</param>
    /// <param name="errorCallback">Error callback.</param>
    /// <remarks>通信は暗号化されます.</remarks>
    public static void CreateUserMigration(Action<string> callback, Action<Error> errorCallback)
    {
        bridge.CreateUserMigration(CreateMigrationTokenCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// ユーザー間の引継ぎを行う
    /// 引継ぎ先の端末で引継ぎトークンを使い、本端末のユーザートークンを上書きする.
    /// </summary>
    /// <param name="migrationToken">Migration token.</param>
    /// <param name="callback">Finish callback. Returns updated user token as params.</param>
    /// <param name="errorCallback">Error callback.</param>
    /// <remarks>通信は暗号化されます.</remarks>
    public static void ApplyUserMigration(string migrationToken, Action<string> callback, Action<Error> errorCallback)
    {
        bridge.ApplyUserMigration(migrationToken, CreateUserTokenCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// ユーザートークンに紐づくユーザーIDを取得する
    /// </summary>
    /// <param name="callback">Finish callback. Returns ユーザーID.</param>
    /// <param name="errorCallback">Error callback.</param>
    public static void GetUserIdHash(Action<string> callback, Action<Error> errorCallback)
    {
        // Parses the result into UserMigrationWithUid and passes only user.uid to callback.
        bridge.GetUserIdHash(CreateCallbackAction<UserMigrationWithUid, Error>(dto =>
        {
            callback(dto.user.uid);
        }, errorCallback));
    }

    /// <summary>
    /// AMEBA ID引継ぎを行う.
    /// 引継ぎ元の端末で引継ぎトークンを発行する.
    /// </summary>
    /// <param name="id">Ameba ID.</param>
    /// <param name="password">Password.</param>
    /// <param name="callback">Finish callback.</param>
    /// <param name="errorCallback">Error callback.</param>
    public static void CreateAccountMigration(string id, string password, Action callback, Action<Error> errorCallback)
    {
        bridge.CreateAccountMigration(id, password, CreateCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// AMEBA ID引継ぎを行う.
    /// 引継ぎ先の端末で引継ぎトークンを使い、本端末のユーザートークンを上書きする.
    /// </summary>
    /// <param name="id">Migration ID.</param>
    /// <param name="password">Password.</param>
    /// <param name="callback">Finish callback. Returns updated user token as params.</param>
    /// <param name="errorCallback">Error callback.</param>
    /// <remarks>通信は暗号化されます.</remarks>
    public static void ApplyAccountMigration(string id, string password, Action<string> callback, Action<Error> errorCallback)
    {
        bridge.ApplyAccountMigration(id, password, CreateUserTokenCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// AMEBA ID引継ぎを行う.
    /// 引継ぎ元の端末で引継ぎトークンを発行する.
    /// </summary>
    /// <param name="callback">Finish callback.</param>
    /// <param name="errorCallback">Error callback.</param>
    public static void CreateAmebaMigration(string encryptedAsId, bool overwrite, Action callback, Action<Error> errorCallback)
    {
        bridge.CreateAmebaMigration(encryptedAsId, overwrite, CreateCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// AMEBA ID引継ぎを行う.
    /// 引継ぎ先の端末で引継ぎトークンを使い、本端末のユーザートークンを上書きする.
    /// </summary>
    /// <param name="callback">Finish callback. Returns updated user token as params.</param>
    /// <param name="errorCallback">Error callback.</param>
    /// <remarks>通信は暗号化されます.</remarks>
    public static void ApplyAmebaMigration(string encryptedAsId, Action<string> callback, Action<Error> errorCallback)
    {
        bridge.ApplyAmebaMigration(encryptedAsId, CreateUserTokenCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// Google Play ゲームサービス使用時の引継ぎコードを発行する.
    /// </summary>
    public static void CreateGoogleMigration(string encryptedGoogleId, bool overwrite, Action callback, Action<Error> errorCallback)
    {
        bridge.CreateGoogleMigration(encryptedGoogleId, overwrite, CreateCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// Google Play ゲームサービス使用時の引継ぎコードを適用する.
    /// </summary>
    public static void ApplyGoogleMigration(string encryptedGoogleId, Action<string> callback, Action<Error> errorCallback)
    {
        bridge.ApplyGoogleMigration(encryptedGoogleId, CreateUserTokenCallbackAction(callback, errorCallback));
    }

    [Obsolete("AdCross is not supported anymore and this will deleted at later version")]
    public static void GetAd(string pid, Action<Ad> callback, Action<Error> errorCallback)
    {
        bridge.GetAd(pid, CreateCallbackAction<Ad, Error>(callback, errorCallback, result => JsonParser.ParseJson<Ad>(result)));
    }

    [Obsolete("AdCross is not supported anymore and this will deleted at later version")]
    public static void GetAds(string[] pids, Action<Ad[]> callback, Action<Error> errorCallback)
    {
        // The result body is an Ads wrapper, and only its results array reaches the callback.
        bridge.GetAds(pids, CreateCallbackAction<Ad[], Error>(callback, errorCallback,
            result => JsonParser.ParseJson<Ads>(result).results));
    }

    // ユーザ行動ログの作成
    public static void AddActionLog(ActionLog dto, Action callback, Action<Error> errorCallback)
    {
        // ActionLog is a struct, so the bridge receives a copy of its fields. However, contents
        // and pageCategories still refer to the caller's dictionary and array.
        bridge.AddActionLog(dto, CreateCallbackAction(callback, errorCallback));
    }

    /// <summary>
    /// Stays false until InitServersidePurchase is called. The most recent call to InitPurchase or
    /// InitServersidePurchase sets it, and the product and purchase calls below read it to choose a
    /// bridge method.
    /// </summary>
    public static bool IsServersidePurchase { get; private set; }

    /// <summary>
    /// Kept on the bridge, not in this class. Init(Settings, ...) fills it from
    /// settings.googlePlayPublicKey.
    /// </summary>
    public static string GooglePlayPublicKey
    {
        get
        {
            return bridge.GooglePlayPublicKey;
        }
        set
        {
            bridge.GooglePlayPublicKey = value;
        }
    }

    public static void InitPurchase()
    {
        IsServersidePurchase = false;
        bridge.InitPurchase();
    }

    public static void InitServersidePurchase(Action<Purchase> callback, Action<Error> errorCallback)
    {
        IsServersidePurchase = true;
        // Unlike InitPurchase, server-side mode reports back through callbacks, with the result
        // parsed into a Purchase.
        var action = CreateCallbackAction(callback, errorCallback, result => JsonParser.ParseJson<Purchase>(result));
        bridge.InitServersidePurchase(action);
    }

    public static void GetProducts(Action<Product[]> callback, Action<Error> errorCallback)
    {
        // Both modes share the same callback and only the bridge method differs. The mode is
        // checked when this method is called, not when the result arrives.
        var action = CreateCallbackAction(callback, errorCallback, result => JsonParser.ParseJson<Product[]>(result));

        if (IsServersidePurchase)
        {
            bridge.GetServersideProducts(action);
        }
        else
        {
            bridge.GetProducts(action);
        }
    }

    public static void Purchase(string productId, string description, Action<Purchase> callback,
        Action<PurchaseError> errorCallback)
    {
        // The converter overwrites productId with the requested ID, so the Purchase handed to
        // callback carries it whatever the result JSON held. A result that fails to parse is
        // passed on as null. Errors arrive as PurchaseError parsed from the error JSON.
        var action = CreateCallbackAction(callback, errorCallback, result =>
        {
            var purchase = JsonParser.ParseJson<Purchase>(result);
            if (purchase != null)
            {
                purchase.productId = productId;
            }
            return purchase;
        });

        if (IsServersidePurchase)
        {
            bridge.ServersidePurchase(productId, description, action);
        }
        else
        {
            bridge.Purchase(productId, description, action);
        }
    }

    public static void Purchase(string productId, string description, string tid, Action<Purchase> callback,
        Action<PurchaseError> errorCallback)
    {
        // Outside server-side mode, this overload returns at once and neither callback runs.
        if (!IsServersidePurchase)
        {
            return;
        }

        var action = CreateCallbackAction(callback, errorCallback, result =>
        {
            var purchase = JsonParser.ParseJson<Purchase>(result);
            if (purchase != null)
            {
                purchase.productId = productId;
            }
            return purchase;
        });

        bridge.ServersidePurchase(productId, description, tid, action);
    }

    /// <summary>
    /// Returns synchronously from the bridge, unlike the callback-based calls. In client-side mode
    /// it throws NotSupportedException.
    /// </summary>
    public static Purchase[] GetUnfinishedPurchases()
    {
        if (IsServersidePurchase)
        {
            return bridge.GetUnfinishedServersidePurchases();
        }
        throw new NotSupportedException("You can't call GetUnfinishedPurchase if it is not server-side purchase");
    }

    public static void FinishServersidePurchase(string productId, Action<bool> callback, Action<Error> errorCallback)
    {
        // Does nothing unless server-side mode is active. The result text goes through
        // Convert.ToBoolean, which parses case-insensitively: "true" gives true, null gives false,
        // and text that is not a boolean throws FormatException.
        if (IsServersidePurchase)
        {
            var action = CreateCallbackAction(callback, errorCallback, result => Convert.ToBoolean(result));
            bridge.FinishServersidePurchase(productId, action);
        }
    }

    /// <summary>
    /// Returns -1 when DisableLocalNotification is set. Otherwise it returns the bridge's value
    /// unchanged.
    /// </summary>
    public static int RegisterLocalNotification(DateTime date, string body, string title = "", string smallIcon = "")
    {
        if (DisableLocalNotification)
        {
            return -1;
        }
        return bridge.RegisterLocalNotification(date, body, title, smallIcon);
    }

    public static int RegisterLocalNotification(float seconds, string body, string title = "", string smallIcon = "")
    {
        if (DisableLocalNotification)
        {
            return -1;
        }
        // Converts the delay to an absolute local time and then makes the same bridge call as the
        // DateTime overload. For example, 90f schedules the notification for DateTime.Now plus 1.5
        // minutes.
        return bridge.RegisterLocalNotification(DateTime.Now.AddSeconds(seconds), body, title, smallIcon);
    }

    /// <summary>
    /// NOP
    /// </summary>
    public static void ClearIosBadge()
    {
        // NOP
    }

    /// <summary>
    /// Reaches the bridge even while DisableLocalNotification is true, so notifications can still
    /// be cancelled.
    /// </summary>
    public static void CancelAllLocalNotification(bool clearIosBadge = false)
    {
        bridge.CancelAllLocalNotification(clearIosBadge);
    }

    void Update()
    {
        // Each frame, delivers the success and error delegates queued by the bridge callbacks
        // built above.
        CallbackPool.CallAll();
    }

    void OnDestroy()
    {
        // Clears the singleton so that the next Init creates a new manager object.
        Instance = null;
    }

    void OnApplicationPause(bool onPause)
    {
        // Only forwards to the private event. Session timing reacts to focus changes and quit, not
        // to pause.
        OnApplicationPauseEvent(onPause);
    }

    void OnApplicationFocus(bool onFocus)
    {
        // Without an IMineBridge, focus changes neither start nor stop session timing.
        if (mineBridge == null) return;

        if (onFocus)
        {
            // start active timer
            if (!activeTimer.IsRunning)
            {
                // This runs only when the previous session was stopped, so the count restarts from
                // zero. On the first focus after load, the timer started in OnRuntimeInitialized
                // is still running, so this branch is skipped and the first session includes the
                // time since load.
                activeTimer.Reset();
                activeTimer.Start();
            }

            // Sent on every focus gain, including when the timer was already running.
            mineBridge.OnApplicationLaunch();
        }
        else
        {
            // Losing focus ends the session as a non-quit stop.
            OnApplicationStop(false);
        }
    }

    void OnApplicationQuit()
    {
        // Reports the session before raising the quit event. If focus was already lost, the timer
        // is stopped and nothing is reported a second time.
        OnApplicationStop(true);
        OnApplicationQuitEvent();
    }

    void OnApplicationStop(bool isQuit)
    {
        // stop active timer
        if (!activeTimer.IsRunning)
        {
            // A stopped timer means this session was already reported, as when focus loss comes
            // before quit, so the second stop sends nothing.
            return;
        }

        activeTimer.Stop();
        if (mineBridge != null)
        {
            // Reports whole seconds using integer division, which truncates, so 2999 ms is
            // reported as 2. When mineBridge is null, which can only be the case when called from
            // OnApplicationQuit, the timer still stops but nothing is sent.
            mineBridge.OnApplicationStop((int)(activeTimer.ElapsedMilliseconds / 1000), isQuit);
        }
    }

    /// CAB log method.
    /// Only *for debug mode*.
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void Log(string message)
    {
        // Because of the Conditional attributes, the compiler removes calls to this method,
        // including their argument expressions, unless UNITY_EDITOR or DEVELOPMENT_BUILD is
        // defined at the call site.
        Debug.Log("[CAB] " + message);
    }

    /// CAB format log method.
    /// Only *for debug mode*.
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogFormat(string format, params object[] args)
    {
        // The prefix is joined onto the format string, and args fill its placeholders as usual.
        // Calls are removed under the same conditions as Log.
        Debug.LogFormat("[CAB] " + format, args);
    }

    /*--------------------------------*
        Game Center
    *--------------------------------*/

    public static class GameCenter
    {
        public static void RequestUserSignature(Action<GameCenterUserSignature> callback, Action<Error> errorCallback)
        {
            return;
        }

        public static void CreateMigration(bool overwrite, Action callback, Action<Error> errorCallback)
        {
            return;
        }

        public static void ApplyMigration(Action<string> callback, Action<Error> errorCallback)
        {
            return;
        }

        public static void CheckMigration(Action callback, Action<Error> errorCallback)
        {
            return;
        }

        public static void RemoveMigration(Action callback, Action<Error> errorCallback, bool force = false)
        {
            return;
        }
    }

    /*--------------------------------*
        Google Play
    *--------------------------------*/

    public static class GooglePlay
    {
        public static void CreateMigration(string authCode, bool overwrite, Action callback, Action<Error> errorCallback)
        {
            // Nested static classes can reach the private bridge and callback builders. Each
            // GooglePlay call passes the auth code through and builds callbacks with the same
            // rules as the outer methods.
            bridge.CreateGooglePlayMigration(authCode, overwrite, CreateCallbackAction(callback, errorCallback));
        }

        public static void ApplyMigration(string authCode, Action<string> callback, Action<Error> errorCallback)
        {
            bridge.ApplyGooglePlayMigration(authCode, CreateUserTokenCallbackAction(callback, errorCallback));
        }

        public static void CheckMigration(string authCode, Action callback, Action<Error> errorCallback)
        {
            bridge.CheckGooglePlayMigration(authCode, CreateCallbackAction(callback, errorCallback));
        }

        public static void RemoveMigration(string authCode, Action callback, Action<Error> errorCallback, bool force = false)
        {
            // force is passed through to the bridge and defaults to false.
            bridge.RemoveGooglePlayMigration(authCode, force, CreateCallbackAction(callback, errorCallback));
        }
    }

    /*--------------------------------*
        Device Link
    *--------------------------------*/

    public static class DeviceLink
    {
        public static string MigrationKey
        {
            get
            {
                // Read directly from the bridge on every access. RemoveSelf clears it through
                // PurgeMigrationKey.
                return bridge.MigrationKey;
            }
        }

        public static void CreateMigrationToken(string id, string password, Action callback, Action<Error> errorCallback)
        {
            bridge.CreateDeviceLink(id, password, CreateCallbackAction(callback, errorCallback));
        }

        public static void Check(Action callback, Action<Error> errorCallback)
        {
            bridge.CheckDeviceLink(CreateCallbackAction(callback, errorCallback));
        }

        public static void CheckMigrationKey(Action callback, Action<Error> errorCallback)
        {
            bridge.CheckDeviceLinkKey(CreateCallbackAction(callback, errorCallback));
        }

        public static void ApplyMigrationToken(string id, string password, Action<string> callback, Action<Error> errorCallback)
        {
            // Apply and SwitchToActive return the user token extracted by
            // CreateUserTokenCallbackAction, or null when the result cannot be parsed.
            bridge.ApplyDeviceLink(id, password, CreateUserTokenCallbackAction(callback, errorCallback));
        }

        public static void SwitchToActive(Action<string> callback, Action<Error> errorCallback)
        {
            bridge.SwitchDeviceLink(CreateUserTokenCallbackAction(callback, errorCallback));
        }

        public static void AddSelf(Action callback, Action<Error> errorCallback)
        {
            bridge.AddDeviceLink(CreateCallbackAction(callback, errorCallback));
        }

        public static void RemoveAll(Action callback, Action<Error> errorCallback)
        {
            bridge.RemoveDeviceLink(CreateCallbackAction(callback, errorCallback));
        }

        public static void RemoveSelf()
        {
            // Synchronous and takes no callback. Only the bridge's migration key is purged.
            bridge.PurgeMigrationKey();
        }
    }
}
}
