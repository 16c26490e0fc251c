/*
 * Bridges a Unity game to a native mobile SDK. Each static entry point registers a one-shot
 * callback keyed by request type, then forwards the request to the current Android activity
 * through JNI. Later, a private handler on a persistent singleton receives a JSON result string,
 * decodes its "code" field, stores the details in a per-request info object and fires the
 * callback. Callers then read those details through the matching Get...Info accessor. On platforms
 * outside a method's switch cases, requests with a callback usually fail at once. Two coroutines
 * also run HTTP POST and GET and report a small JSON result of their own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GalleTec
{
	public class API : MonoBehaviour {
		/// <summary>
		/// Name of the runtime GameObject. It is also passed to the Android side together with a
		/// handler method name, so results come back to this object.
		/// </summary>
		private const string GAME_OBJECT_NAME = "_GalleTecRuntime";

		/// <summary>
		/// Seconds a web request may go without any change in progress before DoPostAPI or DoGetAPI
		/// reports a timeout. Zero or a negative value disables the timeout.
		/// </summary>
		public static float WWW_TIME_OUT = 10.0f;

		/// <summary>
		/// Set to true only by OniOSIAPInit on a success code; nothing in this class resets it.
		/// </summary>
		public static bool IsIAPInitialized;

		/// <summary>
		/// Result callback for SDK requests. userData is the object the caller passed when starting
		/// the request, handed back unchanged.
		/// </summary>
		public delegate void OnCallback(bool isSuccess, object userData);		
		/// <summary>
		/// Receives the JSON string built by DoPostAPI or DoGetAPI, which holds "code" and "info".
		/// </summary>
		public delegate void OnApiCallback (string userData);

		/// <summary>
		/// Filled by OnGalleTecAuth. The same instance is reused across logins, so fields from an
		/// earlier success remain after a later failure, which only sets error. gender and country
		/// keep their constructor values because the handler never writes them.
		/// </summary>
		public class UserInfo{
			public string uid;
			public string name;
			public int gender;
			public string avatarURL;
			public string token;
			public string country;

			public string error;

			public UserInfo(){
				uid = string.Empty;
				name = string.Empty;
				gender = 1;
				avatarURL = string.Empty;
				token = string.Empty;
				country = string.Empty;

				error = string.Empty;
			}
		}

		/// <summary>
		/// OnWebLogin swaps in a fresh instance on every result, so a reference obtained earlier
		/// keeps the old values.
		/// </summary>
		public class WebLoginInfo{
			public string account;
			public string password;

			public string error;

			public WebLoginInfo(){
				account = string.Empty;
				password = string.Empty;

				error = string.Empty;
			}
		}

		/// <summary>
		/// status starts at -99, so a caller can tell that no OnStarRating result has arrived yet.
		/// After a result it holds the "info" integer.
		/// </summary>
		public class StarRatingInfo{
			public int status;
			public string error;

			public StarRatingInfo(){
				status = -99;
				error = string.Empty;
			}
		}

		/// <summary>
		/// Replaced only on a failed switch. A success leaves the previous instance in place,
		/// including any old error.
		/// </summary>
		public class SwitchAndBindInfo{
			public bool isCancelled;
			public string error;

			public SwitchAndBindInfo(){
				isCancelled = false;
				error = string.Empty;
			}
		}

		/// <summary>
		/// Replaced on every OnPurchase result. tradeID and orderID are set only on success, and
		/// error only on failure.
		/// </summary>
		public class PurchaseInfo{
			public string tradeID;
			public string orderID;
			public string error;

			public PurchaseInfo(){
				tradeID = string.Empty;
				orderID = string.Empty;
				error = string.Empty;
			}
		}

		/// <summary>
		/// info is read on the two failure codes and state on success. intentdataisnull is set
		/// explicitly except after code -11, where it keeps the default false.
		/// </summary>
		public class MycardPurchaseInfo{
			public string info;
			public string state;
			public bool intentdataisnull; 

			public MycardPurchaseInfo(){
				info = string.Empty;
				state = string.Empty;
			}
		}

		/// <summary>
		/// The singleton holds one info object per request kind. Handlers overwrite or replace
		/// these objects, and the static getters return whatever is current.
		/// </summary>
		private API.UserInfo mUserInfo = new API.UserInfo ();
		private API.WebLoginInfo mWebLoginInfo = new API.WebLoginInfo ();
		private API.StarRatingInfo mStarRatingInfo = new API.StarRatingInfo ();
		private API.SwitchAndBindInfo mSwitchAndBindInfo = new API.SwitchAndBindInfo ();
		private API.PurchaseInfo mPurchaseInfo = new API.PurchaseInfo ();
		private API.MycardPurchaseInfo mMycardPurchaseInfo = new API.MycardPurchaseInfo ();

		/// <summary>
		/// Filled lazily by Instance. Because it is public, outside code can also read or overwrite
		/// it.
		/// </summary>
		public static API _instance;

		/// <summary>
		/// Sets the debug flag used by Utilities logging and forces the singleton to exist before
		/// any request is made.
		/// </summary>
		public static void Init(bool isDebug){
			Utilities.IsDebug = isDebug;

			_instance = Instance ();
		}

		/// <summary>
		/// Creates a new GameObject carrying this component on first call. It is marked
		/// DontDestroyOnLoad, so the object, its pending callbacks and its stored results survive
		/// scene loads. Unity's overloaded == treats a destroyed component as null, so a destroyed
		/// instance is replaced by a new one.
		/// </summary>
		public static API Instance(){
			if (_instance == null) {
				GameObject api_obj = new GameObject(GAME_OBJECT_NAME);

				_instance = api_obj.AddComponent<API>();

				DontDestroyOnLoad(api_obj);

				Utilities.DebugLog("GalleTec API Initialized");
			}

			return _instance;
		}

		/// <summary>
		/// Pending requests keyed by the int value of CallbackType, with at most one entry per
		/// type. createListenPack creates the dictionary on first use.
		/// </summary>
		private Dictionary<int, ListenPack> listenPackPool;

		/// <summary>
		/// On platforms other than iOS this only logs; nothing is registered here.
		/// </summary>
		public static void RegisteriOSSwitchCallback(OnCallback callBack, object userData = null){
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
			} else {
				Utilities.DebugLog ("RegisteriOSwitchCallBack only works on iOS mobile devices");
			}
		}

		/// <summary>
		/// Reports to a pack registered under RegisterCallback, if one exists. Only code 1 counts
		/// as success, and a missing code reads as 0 and fails.
		/// </summary>
		private void OniOSSwitchCallback(string arg){
			Utilities.DebugLog (arg);

			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);

			API.ListenPack pack = GetListenPack (CallbackType.RegisterCallback);

			object userData = pack == null ? null : pack.userData;

			if (code == 1) {
				Utilities.DebugLog ("Account Switched");

				CallAction (pack, true, userData);
			} else {
				Utilities.DebugLog ("Should Never Happen");

				CallAction (pack, false, userData);
			}
		}

		/// <summary>
		/// Returns language and country joined by an underscore; for example, an Android default
		/// locale of "fr" and "FR" gives "fr_FR". If the Java locale is null, the "en_US" default
		/// stays. iOS also returns "en_US", and every other platform returns "zh_TW".
		/// </summary>
		public static string GetLocale(){
			string result = "en_US";

			switch (Application.platform) {
			case RuntimePlatform.Android:
				using(AndroidJavaClass clsLocal = new AndroidJavaClass("java.util.Locale")){

					if(clsLocal != null){
						using(AndroidJavaObject defLocal = clsLocal.CallStatic<AndroidJavaObject>("getDefault")){							

							if(defLocal != null){
								result = defLocal.Call<string>("getLanguage") + "_" + defLocal.Call<string>("getCountry") ;

								Utilities.DebugLog ("Android lang: "+result);
							}else{
								Utilities.DebugLog ("locale null");
							}
						}
					}else{
						Utilities.DebugLog ("cls null");
					}
				}

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Utilities.DebugLog ("GetLocale only works on mobile devices");

				result = "zh_TW";

				break;
			}



			return result;
		}

		/// <summary>
		/// Registers an Auth callback, then asks the Android activity to start login in the given
		/// language; the result arrives in OnGalleTecAuth. In the macOS editor a canned success is
		/// fed in synchronously, so the callback fires before this method returns.
		/// </summary>
		public static void GalleTecAuth(string language, OnCallback callBack, object userData = null){
			API.ListenPack pack = Instance().createListenPack(callBack, CallbackType.Auth, userData);

			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				// The using block disposes the UnityPlayer class wrapper, but the activity
				// reference taken from it is kept and used afterwards. The same pattern repeats in
				// every Android branch below.
				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_Auth", GAME_OBJECT_NAME, "OnGalleTecAuth", language);

				break;
			case RuntimePlatform.IPhonePlayer:							
				break;
			case RuntimePlatform.OSXEditor:
				GalletecEditorLogin();

				break;
			default:
				Utilities.DebugLog ("GalletecAuth only works on mobile devices");

				Instance().CallAction(pack, false, userData);

				break;
			}
		}

		/// <summary>
		/// Builds a success payload, with code stored as the string "1" and fixed uid and token
		/// values, and hands it straight to OnGalleTecAuth without any native call.
		/// </summary>
		private static void GalletecEditorLogin(){
			string result; 
			Dictionary<string, object> data= new Dictionary<string, object>();
			data.Add("code","1");
			data.Add("uid", "8591");
			data.Add ("name", string.Empty);
			data.Add ("photo", string.Empty);
			data.Add ("token", "9487");

			result = CAB.JsonParser.ToJson(data);

			Instance().OnGalleTecAuth(result); 
		}

		/// <summary>
		/// On code 1, copies uid, name, photo (into avatarURL) and token into mUserInfo. Any other
		/// code, including a missing one read as 0, stores the code's text in error; for example,
		/// -3 becomes "-3". Either way the pending Auth pack fires and is removed.
		/// </summary>
		private void OnGalleTecAuth(string arg){
			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);

			API.ListenPack pack = GetListenPack (CallbackType.Auth);

			object userData = pack == null ? null : pack.userData;

			if (code == 1) {
				mUserInfo.uid = Utilities.LoadString (jsonTable ["uid"], string.Empty);
				mUserInfo.name = Utilities.LoadString (jsonTable ["name"], string.Empty);
				mUserInfo.avatarURL = Utilities.LoadString (jsonTable ["photo"], string.Empty);
				mUserInfo.token = Utilities.LoadString (jsonTable ["token"], string.Empty);

				Utilities.DebugLog ("Galletec Auth Success");

				CallAction (pack, true, userData);
			} else {
				mUserInfo.error = code.ToString();

				Utilities.DebugLog ("Galletec Auth Failed");

				CallAction (pack, false, userData);
			}
		}

		/// <summary>
		/// Returns the shared instance rather than a copy, so later results change what the caller
		/// holds.
		/// </summary>
		public static API.UserInfo GetUserInfo(){
			return Instance ().mUserInfo;
		}

		/// <summary>
		/// Fire-and-forget with no callback; only the Android branch does anything.
		/// </summary>
		public static void RefreshToken(){
			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_RefreshToken");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Utilities.DebugLog ("RegisterGCM only works on mobile devices");

				break;
			}
		}

		/// <summary>
		/// Registers a WebLogin callback and opens the native web login on Android, with the result
		/// arriving in OnWebLogin. Platforms other than Android and iOS fail the callback
		/// immediately.
		/// </summary>
		public static void WebLogin(OnCallback callBack, object userData = null){
			API.ListenPack pack = Instance().createListenPack(callBack, CallbackType.WebLogin, userData);

			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_WebLogin", GAME_OBJECT_NAME, "OnWebLogin");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Utilities.DebugLog ("WebLogin only works on iOS mobile devices");

				Instance().CallAction(pack, false, userData);

				break;
			}
		}

		/// <summary>
		/// On code 1, stores account and password; otherwise stores the "info" text as error. Both
		/// branches start from a fresh info object.
		/// </summary>
		private void OnWebLogin(string arg){
			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);			

			API.ListenPack pack = GetListenPack (CallbackType.WebLogin);

			object userData = pack == null ? null : pack.userData;

			if (code == 1) {
				mWebLoginInfo = new API.WebLoginInfo();

				mWebLoginInfo.account = Utilities.LoadString (jsonTable ["account"], string.Empty);
				mWebLoginInfo.password = Utilities.LoadString (jsonTable ["password"], string.Empty);

				CallAction (pack, true, userData);
			} else {
				mWebLoginInfo = new API.WebLoginInfo();

				mWebLoginInfo.error = Utilities.LoadString (jsonTable ["info"], string.Empty);

				CallAction (pack, false, userData);
			}
		}

		public static API.WebLoginInfo GetWebLoginInfo(){
			return Instance ().mWebLoginInfo;
		}

		/// <summary>
		/// dataTable is converted by dicToMap and passed with the orientation and IDs; a null table
		/// reaches Java as null. The result arrives in OnStarRating.
		/// </summary>
		public static void StarRating(int screenOrientation, string serverID, string roleID, Dictionary<string, string> dataTable, OnCallback callBack, object userData = null){
			API.ListenPack pack = Instance().createListenPack(callBack, CallbackType.StarRating, userData);

			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				AndroidJavaObject map = dicToMap(dataTable);

				activity.Call ("nsNewClient_StarRating", GAME_OBJECT_NAME, "OnStarRating", screenOrientation, serverID, roleID, map);

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Utilities.DebugLog ("StarRating only works on mobile devices");

				Instance().CallAction(pack, false, userData);

				break;
			}
		}

		/// <summary>
		/// Copies each pair into a new java.util.HashMap through put. A null dictionary returns
		/// null rather than an empty map.
		/// </summary>
		public static AndroidJavaObject dicToMap(Dictionary<string,string> dictionary)
		{
			if(dictionary == null){
				return null;
			}

			AndroidJavaObject map = new AndroidJavaObject("java.util.HashMap");

			foreach(KeyValuePair<string, string> pair in dictionary)
			{
				map.Call<string>("put", pair.Key, pair.Value);
			}
			return  map;
		}

		/// <summary>
		/// Both branches read "info" into status. On failure, status 0 maps to "Cancelled" and any
		/// other value to "Unknown Error"; for example, code 2 with info 3 gives status 3 and
		/// "Unknown Error".
		/// </summary>
		private void OnStarRating(string arg){
			Utilities.DebugLog (arg);

			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);			

			API.ListenPack pack = GetListenPack (CallbackType.StarRating);

			object userData = pack == null ? null : pack.userData;

			if (code == 1) {
				mStarRatingInfo = new API.StarRatingInfo();

				mStarRatingInfo.status = Utilities.LoadInt (jsonTable ["info"], 0);				

				CallAction (pack, true, userData);
			} else {
				mStarRatingInfo = new API.StarRatingInfo();

				mStarRatingInfo.status = Utilities.LoadInt (jsonTable ["info"], 0);
				mStarRatingInfo.error = mStarRatingInfo.status == 0 ? "Cancelled" : "Unknown Error";

				CallAction (pack, false, userData);
			}
		}

		public static API.StarRatingInfo GetStarRatingInfo(){
			return Instance ().mStarRatingInfo;
		}

		/// <summary>
		/// Registers an AccountSwitch callback; on Android the result arrives in
		/// OnAccountSwitchAndBind.
		/// </summary>
		public static void AccountSwitchAndBind(OnCallback callBack, object userData = null){
			API.ListenPack pack = Instance().createListenPack(callBack, CallbackType.AccountSwitch, userData);

			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_switchAndBindAcc", GAME_OBJECT_NAME, "OnAccountSwitchAndBind");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Utilities.DebugLog ("AccountSwitchAndBind only works on mobile devices");

				Instance().CallAction(pack, false, userData);

				break;
			}
		}

		/// <summary>
		/// Code 1 succeeds without touching mSwitchAndBindInfo. Code 0, which is also what a
		/// missing code reads as, marks a cancel; any other code is a failure with "info" as the
		/// error text.
		/// </summary>
		private void OnAccountSwitchAndBind(string arg){
			Utilities.DebugLog (arg);

			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);			

			API.ListenPack pack = GetListenPack (CallbackType.AccountSwitch);

			object userData = pack == null ? null : pack.userData;

			if (code == 1) {
				CallAction (pack, true, userData);
			} else {
				mSwitchAndBindInfo = new API.SwitchAndBindInfo();

				mSwitchAndBindInfo.isCancelled = (code == 0);
				mSwitchAndBindInfo.error = Utilities.LoadString (jsonTable ["info"], string.Empty);

				CallAction (pack, false, userData);
			}
		}

		public static API.SwitchAndBindInfo GetSwitchAndBindInfo(){
			return Instance ().mSwitchAndBindInfo;
		}

		/// <summary>
		/// No callback and no stored result; only the Android branch acts.
		/// </summary>
		public static void RestartApp(){
			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_RestartSelfApp");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Utilities.DebugLog ("RestartApp only works on mobile devices");

				break;
			}
		}

		/// <summary>
		/// Asks the Android activity to register; there is no callback and no result is stored.
		/// </summary>
		public static void RegisterGCM(){
			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_RegisterGCM");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Utilities.DebugLog ("RegisterGCM only works on mobile devices");

				break;
			}
		}

		/// <summary>
		/// Android-only counterpart of RegisterGCM, also without a callback.
		/// </summary>
		public static void UnregisterGCM(){
			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_UnregisterGCM");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Utilities.DebugLog ("RegisterGCM only works on mobile devices");

				break;
			}
		}

		/// <summary>
		/// A params call with no extra arguments yields an empty array, not null. Null arrives only
		/// when passed explicitly, and it is turned into one empty string. Platforms other than
		/// Android do nothing and log nothing.
		/// </summary>
		public static void EventLog(string eventType, params string[] args){
			if (args == null) {
				args = new string[]{ string.Empty };
			}


			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ( "nsNewClient_GalleTecEventLog", eventType, args);

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			}
		}

		/// <summary>
		/// An empty ID returns early. A null ID is not equal to string.Empty, so it is forwarded.
		/// score defaults to -1 when omitted.
		/// </summary>
		public static void AchievementUnlock(string achievementID, int score = -1){
			if (achievementID == string.Empty) {
				return;
			}

			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_AchievementUnlock", achievementID, score);

				break;

			default:
				Utilities.DebugLog ("AchievementUnlock only works on Android");

				break;
			}
		}

		/// <summary>
		/// title, message and delaySecond are forwarded unchanged to Android; there is no callback.
		/// </summary>
		public static void RegisterLocalNotification(string title, string message, int delaySecond){
			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_AddLocalNotification", title, message, delaySecond);

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			}
		}

		/// <summary>
		/// Android only; the log line is written after the native call returns.
		/// </summary>
		public static void ClearLocalNotification(){
			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_ClearNotificationInfo");

				Utilities.DebugLog ("Notification Cleared");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			}
		}

		/// <summary>
		/// Opens the native support screen with the server and player IDs; Android only.
		/// </summary>
		public static void Support(string serverID, string playerID){
			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_StartSupportCenter", serverID, playerID);

				Utilities.DebugLog ("Support Opened");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			}			
		}

		/// <summary>
		/// Registers an IAPInitialization callback. Off iOS it fails immediately; on iOS the result
		/// is expected in OniOSIAPInit.
		/// </summary>
		public static void iOSIAPInit(string[] productIDs, OnCallback callBack, object userData = null){
			API.ListenPack pack = Instance().createListenPack(callBack, CallbackType.IAPInitialization, userData);
			if (Application.platform == RuntimePlatform.IPhonePlayer) {				
			} else {
				Instance().CallAction(pack, false, userData);

				Utilities.DebugLog ("Not on iOS");
			}
		}

		/// <summary>
		/// On code 1, IsIAPInitialized is set before the callback runs, so the callback already
		/// sees it as true.
		/// </summary>
		private void OniOSIAPInit(string arg){
			Utilities.DebugLog (arg);
			API.ListenPack pack = GetListenPack (CallbackType.IAPInitialization);

			object userData = pack == null ? null : pack.userData;

			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);			
			if (code == 1) {
				IsIAPInitialized = true;

				CallAction (pack, true, userData);
			} else {
				CallAction (pack, false, userData);
			}
		}

		/// <summary>
		/// Forwards product, order, server, player and key to Android, with the result arriving in
		/// OnPurchase. Platforms other than Android and iOS fail immediately without logging.
		/// </summary>
		public static void Purchase(string productID, string orderID, string serverID, string playerID, string publicKey, OnCallback callBack, object userData = null){
			API.ListenPack pack = Instance().createListenPack(callBack, CallbackType.Purchase, userData);

			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_BuyProduct", GAME_OBJECT_NAME, "OnPurchase", productID, orderID, serverID, playerID, publicKey);
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Instance().CallAction(pack, false, userData);

				break;
			}
		}

		/// <summary>
		/// A fresh info object is created before branching, so fields from an earlier purchase
		/// never carry over. On failure the callback fires before the error is logged.
		/// </summary>
		private void OnPurchase(string arg){
			Utilities.DebugLog (arg);

			API.ListenPack pack = GetListenPack (CallbackType.Purchase);

			object userData = pack == null ? null : pack.userData;

			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);
			mPurchaseInfo = new API.PurchaseInfo ();
			if (code == 1) {				
				mPurchaseInfo.tradeID = Utilities.LoadString (jsonTable ["tradeid"], string.Empty);
				mPurchaseInfo.orderID = Utilities.LoadString (jsonTable ["orderid"], string.Empty);

				Utilities.DebugLog ("Purchase Success");

				CallAction (pack, true, userData);
			} else {
				mPurchaseInfo.error = Utilities.LoadString (jsonTable ["info"], string.Empty);

				CallAction (pack, false, userData);

				Utilities.DebugLog ("Purchase Failed");

				Utilities.DebugLog ("Error : "+mPurchaseInfo.error);
			}
		}

		public static API.PurchaseInfo GetPurchaseInfo(){
			return Instance ().mPurchaseInfo;
		}

		/// <summary>
		/// Android only; every other platform, iOS included, fails the callback at once.
		/// </summary>
		public static void MycardPurchase(int type, string roleID, OnCallback callBack, object userData = null){
			API.ListenPack pack = Instance().createListenPack(callBack, CallbackType.MycardPurchase, userData);
			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_MycardPurchase", GAME_OBJECT_NAME, "OnMycardPurchase", type, roleID);

				break;
			default:
				Utilities.DebugLog ("Mycard Purchase Only in Android");

				Instance().CallAction(pack, false, userData);

				break;
			}			
		}

		/// <summary>
		/// -11 and -99 are the only failure codes. Any other code, including 0 from a missing
		/// field, counts as success and stores "state". Only -99 sets intentdataisnull.
		/// </summary>
		private void OnMycardPurchase(string arg){
			Utilities.DebugLog (arg);

			API.ListenPack pack = GetListenPack (CallbackType.MycardPurchase);

			object userData = pack == null ? null : pack.userData;

			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);
			mMycardPurchaseInfo = new API.MycardPurchaseInfo ();

			if(code == -11){
				mMycardPurchaseInfo.info = Utilities.LoadString (jsonTable ["info"], string.Empty);

				Utilities.DebugLog ("使用者未綁定帳號，無法購買");
				CallAction (pack, false, userData);

			}else if(code == -99){

				mMycardPurchaseInfo.intentdataisnull = true;
				mMycardPurchaseInfo.info = Utilities.LoadString (jsonTable ["info"], string.Empty);

				Utilities.DebugLog ("MycardPurchaseResultProc Intent is null");
				CallAction (pack, false, userData);

			}else{
				mMycardPurchaseInfo.intentdataisnull = false;
				mMycardPurchaseInfo.state = Utilities.LoadString (jsonTable ["state"], string.Empty);

				CallAction (pack, true, userData);

				Utilities.DebugLog ("Mycard Purchase Webview Close");
				Utilities.DebugLog ("State : "+mMycardPurchaseInfo.state);
			}
		}

		public static API.MycardPurchaseInfo GetMycardPurchaseInfo(){
			return Instance ().mMycardPurchaseInfo;
		}

		/// <summary>
		/// Registers a Transfer callback; on Android the result arrives in OnTransferAccount.
		/// </summary>
		public static void TransferAccount(string playerID, string level, OnCallback callBack, object userData = null){
			API.ListenPack pack = Instance().createListenPack(callBack, CallbackType.Transfer, userData);

			switch(Application.platform){
			case RuntimePlatform.Android:
				AndroidJavaObject activity;

				using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
					activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}

				activity.Call ("nsNewClient_TransferAccount", GAME_OBJECT_NAME, "OnTransferAccount", playerID, level);

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Instance().CallAction(pack, false, userData);

				break;
			}
		}

		/// <summary>
		/// Only code 1 succeeds. On failure the "info" text is logged but not stored anywhere.
		/// </summary>
		private void OnTransferAccount(string arg){
			Utilities.DebugLog (arg);

			API.ListenPack pack = GetListenPack (CallbackType.Transfer);

			object userData = pack == null ? null : pack.userData;

			Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode (arg);

			int code = Utilities.LoadInt (jsonTable ["code"], 0);
			if (code == 1) {				

				Utilities.DebugLog ("Transfer Success");

				CallAction (pack, true, userData);
			} else {

				CallAction (pack, false, userData);

				Utilities.DebugLog ("Transfer Failed");

				Utilities.DebugLog ("Error : "+Utilities.LoadString (jsonTable ["info"], string.Empty));
			}
		}

		/// <summary>
		/// On Android, opens the store listing through a market URI; other platforms do nothing.
		/// </summary>
		public static void OpenStore(){
			switch(Application.platform){
			case RuntimePlatform.Android:
				Application.OpenURL("market://details?id=com.galletec.lt.android");

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			}
		}

		/// <summary>
		/// Runs DoPostAPI as a coroutine on the singleton, so the request continues across scene
		/// loads; callBack is invoked once when it ends.
		/// </summary>
		public static void PostAPI(string apiUrl, Dictionary<string,string> apiForm, OnApiCallback callBack){
			Instance().StartCoroutine (Instance().DoPostAPI (apiUrl, apiForm, callBack));
		}

		/// <summary>
		/// apiForm is enumerated directly, so it must be non-null.
		/// </summary>
		private IEnumerator DoPostAPI(string apiUrl, Dictionary<string,string> apiForm, OnApiCallback callBack){
			WWWForm form = new WWWForm ();

			foreach (KeyValuePair<string, string> post_arg in apiForm) {
				form.AddField( post_arg.Key, post_arg.Value);
			}

			WWW w = new WWW ( apiUrl, form);
			float duration = 0;
			float progress = w.progress;
			// Waits one frame at a time until the request is done, reports an error or stalls.
			// duration counts only the time since progress last changed: with a 10 s limit,
			// progress that moves at 6 s and then stops times out near 16 s.
			while ( !w.isDone && (WWW_TIME_OUT <= 0 || duration < WWW_TIME_OUT) && string.IsNullOrEmpty(w.error)) {
				duration += Time.deltaTime;

				if(progress != w.progress){
					duration = 0.0f;

					progress = w.progress;
				}

				yield return 0;
			}

			string jsonInfo = string.Empty;
			int code = 0;

			// A timeout takes precedence over the other outcomes. If w.error is set, neither
			// branch runs and code stays 0 with empty info. A completed request with status 200
			// becomes code 1 with the body text as info; any other status becomes -99 with
			// "Error".
			if(WWW_TIME_OUT > 0 && duration >= WWW_TIME_OUT){
				code = -99;
				jsonInfo = "Time Out~";
			}else if (string.IsNullOrEmpty(w.error)) {
				code = Utilities.GetResponseCode(w);

				if (w.isDone && code == 200) {

					code = 1;
					jsonInfo = w.text;

				} else {

					code = -99; 
					jsonInfo = "Error";
				}
			} 

			// Wraps code and info in one JSON object, so callers parse the same format for every
			// outcome.
			Hashtable jsonTable = new Hashtable ();

			jsonTable.Add ("code", code);

			jsonTable.Add ("info", jsonInfo);

			string tempJson = MiniJSON.jsonEncode (jsonTable);

			Utilities.DebugLog (tempJson);

			callBack.Invoke (tempJson);
		}

		public static void GetAPI(string apiUrl, OnApiCallback callBack){
			Instance().StartCoroutine (Instance().DoGetAPI (apiUrl, callBack));
		}

		/// <summary>
		/// Uses the same wait loop as DoPostAPI. Here, though, code starts as the response code, so
		/// when w.error is set the value from GetResponseCode reaches the callback instead of 0.
		/// </summary>
		private IEnumerator DoGetAPI(string apiUrl, OnApiCallback callBack){
			WWW w = new WWW ( apiUrl);

			float duration = 0;
			float progress = w.progress;
			while ( !w.isDone && (WWW_TIME_OUT <= 0 || duration < WWW_TIME_OUT) && string.IsNullOrEmpty(w.error)) {
				duration += Time.deltaTime;

				if(progress != w.progress){
					duration = 0.0f;

					progress = w.progress;
				}

				yield return 0;
			}

			string jsonInfo = string.Empty;
			int code = Utilities.GetResponseCode(w);

			if(WWW_TIME_OUT > 0 && duration >= WWW_TIME_OUT){
				code = -99;
				jsonInfo = "Time Out~";
			}else if (string.IsNullOrEmpty(w.error)) {
				if (w.isDone && code == 200) {

					code = 1;
					jsonInfo = w.text;

				} else {

					code = -99; 
					jsonInfo = "Error";
				}
			} 

			Hashtable jsonTable = new Hashtable ();

			jsonTable.Add ("code", code);

			jsonTable.Add ("info", jsonInfo);

			string tempJson = MiniJSON.jsonEncode (jsonTable);

			Utilities.DebugLog (tempJson);

			callBack.Invoke (tempJson);
		}

		private ListenPack createListenPack(OnCallback callback, CallbackType type){
			return createListenPack (callback, type, null);
		}

		/// <summary>
		/// Registers a pack under the int value of type only if none is pending. Otherwise the new
		/// pack is returned unregistered, with packID, callback and userData left unset, and the
		/// pending pack keeps its earlier callback.
		/// </summary>
		private ListenPack createListenPack(OnCallback callback, CallbackType type, object userData){
			ListenPack pack = new ListenPack ();
			if (GetListenPack (type) == null) {
				pack.packID = (int)type;
				pack.callback = callback;
				pack.userData = userData;

				if (Instance ().listenPackPool == null) {
					Instance ().listenPackPool = new Dictionary<int, ListenPack> ();
				}

				Instance ().listenPackPool.Add (pack.packID, pack);
			} else {
				Utilities.DebugLog ("Listen Pack already existed");
			}

			return pack;
		}

		/// <summary>
		/// Returns null when the pool does not exist yet or no request of this type is pending.
		/// </summary>
		private ListenPack GetListenPack(CallbackType type){
			int packID = (int)type;
			if (Instance ().listenPackPool == null || !Instance().listenPackPool.ContainsKey (packID)) {
				return null;
			}

			return Instance ().listenPackPool [packID];
		}

		/// <summary>
		/// Results that arrive with no pending request are dropped silently here.
		/// </summary>
		private void CallAction(ListenPack pack, bool isSuccess, object userData){
			if (pack != null) {
				pack.callAction (isSuccess, userData);
			}
		}

		/// <summary>
		/// One pending request: its pool key, its callback and the caller's userData.
		/// </summary>
		private class ListenPack{
			public int packID;
			public OnCallback callback;
			public object userData;

			public ListenPack(){
				
			}

			/// <summary>
			/// Removes itself from the pool before invoking the callback, so the callback can start
			/// a new request of the same type without hitting the "already existed" branch.
			/// </summary>
			public void callAction(bool isSuccess, object userData){
				if ( API.Instance ().listenPackPool != null) {
					API.Instance ().listenPackPool.Remove (this.packID);
				} 

				if (this.callback != null) {
					this.callback.Invoke (isSuccess, userData);
				}
			}

			/// <summary>
			/// Drops the pending entry without calling back.
			/// </summary>
			public void callNoAction(){
				if ( API.Instance ().listenPackPool != null) {
					API.Instance ().listenPackPool.Remove (this.packID);
				} 
			}
		}
	}
}
