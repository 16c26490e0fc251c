/*
 * Drives the title screen: Awake initializes the GalleTec SDK and wires the tap area and buttons,
 * and Start applies saved quality and sound settings, starts the Evvivia resource update, and
 * plays the intro animation and BGM before running TitleTask. TitleTask deletes master caches on a
 * version change, then waits for the common SE group, for the player's tap and for the Evvivia
 * update. A tap only counts once GalleTec authentication succeeds. TitleTask then checks battle
 * interruption with the server, logs in, checks bans when flagged, and syncs master data through a
 * TitleConnection built on a pool thread. However TitleTask ends, Start then tries an API-cache
 * battle recovery or requests the Game or Home scene, and _isTapStart and _evviviaUpdateRoutine
 * are the state shared between the callbacks and TitleTask.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Threading;
using Network;
using Game;
using GalleTec;

namespace Title
{
	/// <summary>
	/// Unity calls Awake before Start, so the tap listener and buttons are wired before the title
	/// sequence begins.
	/// </summary>
	public class TitleManager : TalsaRa.MonoBehaviourExtend {

		/// <summary>
		/// Only _Initialize writes it, and only to false; the private setter keeps other classes
		/// from changing it.
		/// </summary>
		public bool CABInitialized { get; private set; }
		/// <summary>
		/// Retry limit for failed authentication; with 5, one tap gives a first attempt plus up to
		/// five retries, six calls in all, before the hit area is re-enabled.
		/// </summary>
		private const int MaxRetryAuthTimes = 5;
		//--------------------------------------------------------------------------
		[SerializeField] private UIPanel _panel;
		/// <summary>
		/// Press target that starts authentication; OnTapStart disables it, and TitleTask or
		/// exhausted auth retries enable it again.
		/// </summary>
		[SerializeField] private Collider _backHitArea;
		//--------------------------------------------------------------------------
		[SerializeField] private TitleAnimation _titleAnimation;
		//--------------------------------------------------------------------------
		[SerializeField] private UILabel _versionLbl;
		//--------------------------------------------------------------------------
		[SerializeField] private DalnomexButtonBase _migrationBtn;
		[SerializeField] private UILabel _migrationLbl;
		//--------------------------------------------------------------------------
		[SerializeField] private DalnomexButtonBase _cacheClearBtn;
		[SerializeField] private UILabel _cacheClearLbl;
		//--------------------------------------------------------------------------
		[SerializeField] private UILabel _touchToStartTxt;
		//--------------------------------------------------------------------------
		public TalsaRa.AudioGroupDefine bgmDefine;
		public AudioClip seTop;
		//--------------------------------------------------------------------------
		private static readonly string VOICE_NAME = "vo_cmn_{0}_titlecall-01";
		/// <summary>
		/// One ID is picked at random and substituted into VOICE_NAME to choose the title-call
		/// voice played after the tap.
		/// </summary>
		private static readonly List<string> VOICE_CHR_ID = new List<string> { "miy", "sio", "sak", "nao", "yui", "mat", "non", "koh", "rei", "air", "tum", "rih", "ren", "hin" };
		//--------------------------------------------------------------------------
		private bool _isTapStart = false;
		/// <summary>
		/// Handle of SetupEvviviaResource started in Start; TitleTask yields on it after the tap.
		/// </summary>
		private YieldInstruction _evviviaUpdateRoutine;
		//--------------------------------------------------------------------------
		private bool isSuccess;
		/// <summary>
		/// Auth retries for the current tap; reset on each tap, on success and when the limit is
		/// hit.
		/// </summary>
		private int RetryAuthTimes;

		/// <summary>
		/// The SDK is initialized here, before _Initialize wires the handlers that call into it.
		/// </summary>
		private void Awake()
		{
			GalleTec.API.Init(false);
			GalletecManager.Instance.RegisteriOSSwitchCallback();
			this._Initialize();
		}

		/// <summary>
		/// Runs as a coroutine; scene selection happens only after TitleTask and the optional
		/// battle recovery have been awaited.
		/// </summary>
		public IEnumerator Start()
		{
			// OnTapStart removes this back-key binding.
			DalnomexAndroidBackKey.CreateKeyBindObject(this.gameObject, 1);
			Loading.AssetLoadingManager.isEnable = true;
			// クオリティ更新
			LocalSettingData localSetting = DalnomexDataManager.GetLocalSetting();
			DalnomexQualityManager.Instance.SetQuality (localSetting.quality);
			DalnomexQualityManager.Instance.SetEcoMode(localSetting.enableEcoMode);
			GameCameraController.Instance.GetMainCameraPostEffect().useCollect = localSetting.enableImageEffect;
			// サウンド更新
			TalsaRa.SoundManager.SetUpGlovalVolume(localSetting.bgmVolume, localSetting.seVolume, localSetting.voiceVolume);


			// Evvivia must already be set up by an earlier scene; without it the flow stops here
			// and no scene is requested.
			if (!Evvivia.SetupHelper.HasInstance) {
				Debug.LogError("オクトの初期化が完了しているべきなのに完了していない");
				yield break;
			}
			// Started before TitleTask so the asset DB update overlaps the animation and the tap
			// wait.
			this._evviviaUpdateRoutine = this.StartCoroutine(SetupEvviviaResource());

			// 演出開始
			this._titleAnimation.Play();

			TalsaRa.SoundManager.LoadBGMFile(this.bgmDefine);
			TalsaRa.SoundManager.SetBGMFile(DalnomexResourceDefine.BGM.Top.TOP);
			TalsaRa.SoundManager.PlayBGM(true);

			// Hidden so the title screen is visible while waiting for input; Show below puts the
			// overlay back before the scene change.
			Loading.SceneLoadingManager.Hide();

			bool titleTaskSuccess = false;
			// TitleTask may end without calling back (ban, or a return to title), in which case
			// titleTaskSuccess stays false and only an error is logged.
			yield return this.StartCoroutine(TitleTask((bool isSuccess)=>{
				titleTaskSuccess = isSuccess;
			}));
			if (titleTaskSuccess == false) {
				Debug.LogError("title start failed");
			}

			Loading.SceneLoadingManager.Show();
			if (DalnomexDataManager.GetQuestStartinfo(false) != null || DalnomexDataManager.HasBattleResumeData()) {
				// 通信完了時点でバトルデータが残っている場合はバトルバグを起こしているので、バトルシーンよりtopシーンへ戻るようにし、
				// ConnectedNetworkStatusから復帰を行う。
				TalsaRa.SceneManager.RequestScene( ProjectScene.GameScene );
			} else {
				// Apicacheから戦闘復帰を行う経路
				yield return this.StartCoroutine(_RecoveryBattleByApicache( DalnomexDataManager.GetApicachekey() ));
				// Resume data is checked again after the recovery attempt; if it is now present,
				// the Game scene is chosen instead of Home.
				if (DalnomexDataManager.HasBattleResumeData()) {
					TalsaRa.SceneManager.RequestScene( ProjectScene.GameScene );
				} else {
					TalsaRa.SceneManager.RequestScene( ProjectScene.HomeScene );
				}
			}
			yield break;
		}

		/// <summary>
		/// Restarts an interrupted arena or quest battle from a cached API key; skipped before the
		/// tutorial is cleared or when there is no key. Key types other than ARENA and QUEST leave
		/// isSuccess false and only log an error.
		/// </summary>
		private IEnumerator _RecoveryBattleByApicache(ApicachekeyGetInfo apicacheKey)
		{
			if (!DalnomexDataManager.GetUser().IsClearTutorial())
				yield break;
			if (apicacheKey == null || !apicacheKey.hasApicacheKey)
				yield break;

			bool isSuccess = false;
			switch (apicacheKey.keyType) {
			case GameEnum.ApiCacheKeyKeyType.ARENA:
			{
				// The connection is yielded until it completes, and then IsSuccess is read; the
				// start response goes to the passed callback.
				var conn = new ArenaStartConnection(apicacheKey.apicacheKey, QuestStartHelper.StartResponseCallbacks.OnArenaStart);
				yield return conn;
				isSuccess = conn.IsSuccess;
			}
			break;
			case GameEnum.ApiCacheKeyKeyType.QUEST:
			{
				var conn = new QuestStartConnection(apicacheKey.apicacheKey, QuestStartHelper.StartResponseCallbacks.OnQuestStart);
				yield return conn;
				isSuccess = conn.IsSuccess;
			}
			break;
			}
			if (!isSuccess) {
				// @note Artemis Warning表示はしない
				Debug.LogErrorFormat("Battle recovery error: {0} {1}", apicacheKey.keyType, apicacheKey.apicacheKey);
			}
		}

		private IEnumerator SetupEvviviaResource()
		{
			// EvviviaAssetsからのデータ更新を行う
			var updatedb = Network.EvviviaConnectionManager.Instance.UpdateDb(null, false);

			// 1.8.1使用時は削除しないこと
			if (Evvivia.EvviviaManager.DbRevision == 0) {
				// Only when DbRevision is 0 does this coroutine wait for the update; otherwise it
				// goes straight to the cache wait.
				yield return updatedb;
			}
			// Polled every frame until the Evvivia cache reports ready; the SE load below needs
			// it.
			yield return new WaitWhile(() => !Evvivia.EvviviaManager.Caching.IsReady);
            // @note Evvivia.EvviviaManager.Bundle.LoadAssetBundle<AudioGroupDefine> は Evvivia.EvviviaManagerのDictionaryに登録されているものしかAssetLoaderが読み込まないので、AssetBundleから直接読む
            // Common seAudioGroupDefiine
            DalnomexResourceManager.Instance.EternalLoad<TalsaRa.AudioGroupDefine>(DalnomexResourceDefine.SE.Common.ASSET_NAME, DalnomexResourceDefine.SE.Common.ASSET_NAME, (bool success, TalsaRa.AudioGroupDefine asset) => {
                // On failure the SE group is not registered; only a warning is logged and the flow
                // continues.
                if (success) {
                    TalsaRa.SoundManager.LoadSEGroup(asset);
                }else{
                    Debug.LogWarning("Load Faild:"+DalnomexResourceDefine.SE.Common.ASSET_NAME);
                }
            });
		}

		/// <summary>
		/// Called from Awake, before any tap can arrive.
		/// </summary>
		private void _Initialize()
		{
			this.CABInitialized = false;

			this._isTapStart = false;
			// OnTapStart ignores the isDown argument; it disables this hit area as its first step.
			UIEventListener.Get(this._backHitArea.gameObject).onPress = this.OnTapStart;
			this._InitializeButtons();
		}

		private void _InitializeButtons()
		{
			this._migrationBtn.onClick = this.OnClickMigration;
			this._migrationLbl.text = Localize.Get("top.button.migration");
			this._cacheClearBtn.onClick = this.OnClickCacheClear;
			this._cacheClearLbl.text = Localize.Get("top.button.cache_clear");
			this._touchToStartTxt.text = Localize.Get("top.touch");
		}

		/// <summary>
		/// Runs the title sequence up to master-data sync and reports the sync result through
		/// OnFinished.
		/// </summary>
		private IEnumerator TitleTask (Action<bool> OnFinished)
		{
			var settingData = DalnomexDataManager.GetLocalSetting ();
			var settingVersion = Utility.SafeGetVersion (settingData.version);
			var projectVersion = Utility.SafeGetVersion (ProjectDefine.BUNDLE_VERSION);
			// Any change in the major, minor or build part deletes master caches; when only the
			// build part differs, the interrupt removal below is skipped.
			bool majorVersionUp = Utility.IsChangedMajorVersion (settingVersion, projectVersion);
			bool minorVersionUp = Utility.IsChangedMinorVersion (settingVersion, projectVersion);
			bool buildVersionUp = Utility.IsChangedBuildVersion (settingVersion, projectVersion);
			var versionUp = majorVersionUp || minorVersionUp || buildVersionUp;
			if (versionUp) {
				DeleteMasterLocalCache ();
			}

			// @note master data同期前なので、interruptを取り消しておかないと壊れる可能性がある。
			//       versionがスキップしていた場合のことをケアして、minorVersionUpの場合にだけにする。
			if (minorVersionUp) {
                // StartCoroutine runs RequestRemoveBattleInterrupt up to its first yield, so it
                // has already read the tokens before resume data is cleared on the next line; the
                // coroutine is then awaited.
                Coroutine coroutine = StartCoroutine(RequestRemoveBattleInterrupt(false));
                DalnomexDataManager.ClearBattleResumeData();
                yield return coroutine;
			}

			// Shows the version saved in local settings, not BUNDLE_VERSION; with none saved the
			// label is blank.
			if (!string.IsNullOrEmpty(settingData.version)) {
				this._versionLbl.text = Localize.Get ("top.version.format", settingData.version);
			} else {
				this._versionLbl.text = string.Empty;
			}

			TitleConnection titleConnection = null;
			// TitleConnection is constructed on a thread-pool thread; TitleTask later polls until
			// the reference is set before calling Execute on the main thread.
			ThreadPool.QueueUserWorkItem ((object state) => {
				titleConnection = new TitleConnection ();
			});
			// Enabled here so taps are accepted from this point on.
			this._backHitArea.enabled = true;

			// SE読み込み待ち

			bool isLoadSE = false;

            // @note Evvivia.EvviviaManager.Bundle.LoadAssetBundle<AudioGroupDefine> は Evvivia.EvviviaManagerのDictionaryに登録されているものしかAssetLoaderが読み込まないので、AssetBundleから直接読む
            // Common seAudioGroupDefiine
            DalnomexResourceManager.Instance.EternalLoad<TalsaRa.AudioGroupDefine>(DalnomexResourceDefine.SE.Common.ASSET_NAME, DalnomexResourceDefine.SE.Common.ASSET_NAME, (bool success, TalsaRa.AudioGroupDefine asset) => {
                if (success) {
                    TalsaRa.SoundManager.LoadSEGroup(asset);
                }else{
                    Debug.LogWarning("Load Faild:"+DalnomexResourceDefine.SE.Common.ASSET_NAME);
                }
                // Set in both branches, so a failed load cannot block the wait below.
                isLoadSE = true;
            });

			// Order of waits: SE callback, then a successful auth after the tap, then the Evvivia
			// update coroutine.
			yield return new WaitWhile(() => isLoadSE == false);

			// タップ待ち
			yield return new WaitWhile(() => this._isTapStart == false);
			// EvviviaAssets取得待ち
			yield return this._evviviaUpdateRoutine;

			// 開始タップ後、音声が再生されます
			TalsaRa.SoundManager.PlayAssetVoice( string.Format(TitleManager.VOICE_NAME, TitleManager.VOICE_CHR_ID[ UnityEngine.Random.Range(0, TitleManager.VOICE_CHR_ID.Count) ]) );

			// 戦闘中断状態を確認
			var battleInterruptState = BattleInterruptState.VALID;
			// CheckBattleInterrupted always calls back; VALID needs no action and falls through to
			// login.
			yield return this.StartCoroutine(this.CheckBattleInterrupted((BattleInterruptState stat)=>{
				battleInterruptState = stat;
			}));

			switch(battleInterruptState)
			{
			case BattleInterruptState.OTHER:
			{
				bool forceLogin = false;
				// Yes forces removal of the server-side interrupt; no sends the app back to the
				// title scene and ends without calling OnFinished.
				yield return this.StartCoroutine(this.ConfirmLoginByBattleInterrupted((bool ok)=>{
					forceLogin = ok;
				}));
				if (forceLogin) {
					// @note ここにくるのはilleagal録画ログインが再生されるケースか、正当な録画ログインが再生されるケース以外ありえない。
					yield return this.StartCoroutine(this.RequestRemoveBattleInterrupt(true));
				} else {
					// @note ここで落とし込まないと、録画ログインで次の画面に遷移された場合にすでに録画でバトルシーンになっているところにGET_USER_INFOレスポンスが帰ってくることにより、
					//       アプリのデータと録画側のデータの整合性が何割か取れなくなり怪しくNGたまのバグの原因になる。
					DalnomexErrorUtility.ReturnToTitleScene();
					yield break;
				}
			}
			break;
			case BattleInterruptState.EXPIRED:
			{
				// @note データを消して次へ
				DalnomexDataManager.ClearBattleResumeData();
				// @note 期間切れだったことをポップアップ
				yield return this.StartCoroutine(this.ShowBattleRemovedMessage());
			}
			break;
			}


			// ログイン
			var login = new LoginConnection();
			yield return login;
			if (login.IsSuccess == false) {
				OnFinished (login.IsSuccess);
			}

			Evvivia.EvviviaManager.DeleteAllUnused();

			// banフラグがついていたら、マスターデータ取得の前にban状況を取得して問題あったら弾く
			if (DalnomexDataManager.BanFlag) {
				BanCheckConnection banCheckConnection = null;
				// The success delegate returns whether a DTO arrived; the ban type is then read
				// from the connection.
				banCheckConnection = new BanCheckConnection (new AbstractDalnomexApiConnection<Dalnomex.Api.UserBanResponseDto>.ConnectionSuccess ((Dalnomex.Api.UserBanResponseDto dto) => {
					return (dto != null);
				}));
				yield return banCheckConnection;
				// Only BAN stops the flow, ending without OnFinished; other ban types go on to
				// master sync.
				if (banCheckConnection.banType == GameEnum.BanType.BAN) {
					yield break;
				}
			}

			// マスターデータ同期
			yield return new WaitWhile(() => titleConnection == null);
			titleConnection.Execute ();
			yield return titleConnection;
			// The title sequence's result is the master-data sync's success.
			OnFinished(titleConnection.IsSuccess);
		}

		//---------------------------------------------------------------------------------
		private enum BattleInterruptState
		{
			VALID,		    // continue
			EXPIRED,	    // no battle resume data removed from server
			OTHER,		    // already from other device
		}

		/// <summary>
		/// Reads arena and quest tokens from local resume data (both null if there is none), asks
		/// the server, and maps the reply: valid gives VALID; invalid with local data gives
		/// EXPIRED; invalid without local data gives OTHER; no response gives VALID.
		/// </summary>
		private IEnumerator CheckBattleInterrupted(Action<BattleInterruptState> onComplete)
		{
			string arenaToken = null;
			string questToken = null;
			BattleFixedData fixedData = null;
			BattleExecuteData executeData = null;
			bool hasResumeData = false;
			if (DalnomexDataManager.LoadBattleResumeData(out fixedData, out executeData))
			{
				// A successful load with null fixed data counts as no resume data.
				if (fixedData != null)
				{
					hasResumeData = true;
					arenaToken = fixedData.arenaToken;
					questToken = fixedData.questToken;
				}
			}

			BattleCheckInterruptedConnection conn = new BattleCheckInterruptedConnection(arenaToken, questToken);
			yield return conn.DoExecute();

			if (onComplete != null)
			{
				if (conn.Response != null)
				{
					if (conn.Response.is_valid)
					{
						onComplete(BattleInterruptState.VALID);
					}
					else
					{
						if (hasResumeData)
						{
							onComplete(BattleInterruptState.EXPIRED);
						}
						else
						{
							onComplete(BattleInterruptState.OTHER);
						}
					}
				}
				else
				{
					onComplete(BattleInterruptState.VALID);	// @note 通信失敗したらノーカンでやらせる（CheckBattleInterruptedConnection側でリトライはする）
				}
			}
		}

		/// <summary>
		/// Shows a yes/no window and reports the choice once the window no longer exists; the false
		/// default stands unless yes is pressed.
		/// </summary>
		private IEnumerator ConfirmLoginByBattleInterrupted(Action<bool> onComplete)
		{
			// @note defaultを取った場合contains violationするためfalse指定
			bool forceLogin = false;

			var confirm = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());   // @note KeyBinderが作られていたとしても、互換性怪しいプラットフォームで二重押下はないだろう
			confirm.SetTitle (Localize.Get("user.battleInterrupted.title") )
				.SetMessage (Localize.Get("user.battleInterrupted.message") )
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_YES, ()=>{
					forceLogin = true;
					confirm.Close();
				})
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_NO, ()=>{
					forceLogin = false;
					confirm.Close();
				});
			confirm.Open ();
			// Yields until the window no longer exists; both buttons call Close first.
			yield return new WaitWhileExist (confirm);

			if (onComplete != null)
			{
				onComplete(forceLogin);
			}
            yield break;
		}

		/// <summary>
		/// Tells the user the expired battle was removed; TitleTask waits for the window to go
		/// before logging in.
		/// </summary>
		private IEnumerator ShowBattleRemovedMessage()
		{
			var window = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
			window.SetTitle (Localize.Get("user.battleRemoved.title"))
				.SetMessage(Localize.Get("user.battleRemoved.message"))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, ()=>{
					window.Close();
				});
			window.Open ();
			yield return new WaitWhileExist (window);
		}

		/// <summary>
		/// Disables the hit area, plays the tap SE, drops the back-key binding and starts
		/// authentication with a fresh retry count; the tap only reaches TitleTask once
		/// OnGalleTecAuthCheck sets _isTapStart.
		/// </summary>
		private void OnTapStart (GameObject go, bool isDown) {
			this._backHitArea.enabled = false;
			TalsaRa.SoundManager.PlaySE (this.seTop);
			DalnomexAndroidBackKey.DestroyKeyBindObject ();
			this.RetryAuthTimes = 0;
			// @note 通信完了で中断からの復帰を行うものなので、ここでバトル中断状態確認しても正当性がないのでは？

			GalleTec.API.GalleTecAuth("cht" , OnGalleTecAuthCheck, null);
		}

		/// <summary>
		/// The switch result arrives in GalleTecAccountSwitch.
		/// </summary>
		private void OnClickMigration()
		{
			GalleTec.API.AccountSwitchAndBind(GalleTecAccountSwitch, null);
		}

		/// <summary>
		/// Supplies a locally built settings DTO with review set to false instead of asking the
		/// server.
		/// </summary>
		private IEnumerator _GetCommonSettingsWithoutLogin(Action<Network.CommonSettingsResponseDto> onGet)
		{
			if (onGet != null)
			{
				// ログイン前だと取得できないのでCreate
				var dto = new Network.CommonSettingsResponseDto();
				dto.review = false;
				onGet(dto);
			}
			yield break;
		}

		/// <summary>
		/// Opens a medium window with a localized title and message and no buttons added.
		/// </summary>
		private void OpenBetaPopup()
		{
			var window = DalnomexCommonWindowBase.CreateCommonWindow( base.transform.root.gameObject );
			window.SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetTitle (Localize.Get (
					"openbeta.limit_function.title"))
				.SetMessage (Localize.Get (
					"openbeta.limit_function.message"))
				.Open ();
		}

		/// <summary>
		/// Asks for confirmation. OK shows the network overlay, starts the interrupt removal and
		/// the cache clean together, and deletes master caches at once. Resume data and quest
		/// start/end are cleared only when the clean finishes.
		/// </summary>
		private void OnClickCacheClear() {
			DalnomexCommonWindowBase confirmWindow = DalnomexCommonWindowBase.CreateCommonWindow (this.transform.root.gameObject);
			confirmWindow.SetTitle (Localize.Get ("top.cache_clear.title"))
				.SetMessage (Localize.Get ("top.cache_clear.message"))
				.AddButton (DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
					// Cancel
					confirmWindow.Close();
				}).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
					// OK
					Loading.NetworkLoadingManager.Show();
					// @note ログインしないと呼び出せないので、キャッシュを最初から全部削除する経路に乗りようはないと思われる
					this.StartCoroutine(RequestRemoveBattleInterrupt(false));
					// The flag says whether cache space shrank; it picks the success or failed
					// message.
					this.StartCoroutine(this.CleanCache( (bool clearAssets)=>{
						Loading.NetworkLoadingManager.Hide();
						DalnomexDataManager.ClearBattleResumeData();
						DalnomexDataManager.Instance.UpdateQuestEnd(null);
						DalnomexDataManager.Instance.UpdateQuestStart(null);
						var message = clearAssets ? Localize.Get("top.cache_clear.success") : Localize.Get("top.cache_clear.failed");
						DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject)
							.SetTitle(Localize.Get("top.cache_clear.title"))
							.SetMessage(message)
							.Open();
					}) );
					this.DeleteMasterLocalCache();
					confirmWindow.Close();
				}).Open();
		}

		/// <summary>
		/// With forceRemove true, the removal is sent with both tokens null. Otherwise it returns
		/// early when there is no resume data or it cannot be loaded, and sends the stored arena
		/// and quest tokens.
		/// </summary>
		private IEnumerator RequestRemoveBattleInterrupt(bool forceRemove)
		{
			// @attention titleシーンのマスターデータ同期の前に呼ぶこと
			string arenaToken = null;
			string questToken = null;
			if (!forceRemove)
			{
				if (!DalnomexDataManager.HasBattleResumeData()) {
					yield break;
				}

				BattleFixedData fixedData;
				BattleExecuteData executeData;
				if (!DalnomexDataManager.LoadBattleResumeData(out fixedData, out executeData))
				{
					yield break;
				}
				else
				{
					// @note バトル情報が削除されるのはバトル終了時だけなので、アリーナ用トークンがあるかクエスト用トークンがあるかは毎回チェックが必要となる
					arenaToken = fixedData.arenaToken;
					// @note correctを取った直後に中断が起きているかもしれないのでnullチェックする
					questToken = fixedData.questToken;
				}
			}

			var connection = new BattleRemoveInterruptedConnection(arenaToken, questToken);
			yield return connection.DoExecute();

            
		}

		/// <summary>
		/// Starts a forced DB update, cleans the Evvivia cache once it is ready, and waits for the
		/// update before reporting. The result is true only if occupied space went down: 120 before
		/// and 80 after gives true, and equal sizes give false. A null cache skips cleaning and
		/// gives false.
		/// </summary>
		private IEnumerator CleanCache(Action<bool> onComplete = null)
		{
			var asyncUpdate = Network.EvviviaConnectionManager.Instance.UpdateDb(null, true);

			bool cleanAny = false;
			if (Evvivia.EvviviaManager.Caching != null)
			{
				yield return new WaitWhile(() => !Evvivia.EvviviaManager.Caching.IsReady);
				var before = Evvivia.EvviviaManager.Caching.SpaceOccupied;
				Evvivia.EvviviaManager.Caching.CleanCache ();
				var after = Evvivia.EvviviaManager.Caching.SpaceOccupied;
				cleanAny |= (after < before);
			}

			yield return asyncUpdate;

			if (onComplete != null)
			{
				onComplete(cleanAny);
			}
		}


		private void OnClickContract () {
			ContractWindow.OpenWindow (this.transform.root.gameObject, null, null);
		}

		/// <summary>
		/// Deletes every master file listed in MASTER_FILE_PATH, then saves local settings.
		/// </summary>
		private void DeleteMasterLocalCache() {
			foreach (var value in DalnomexDataManager.MASTER_FILE_PATH.Values) {
				TalsaRa.LocalSaveManager.Delete (value);
			}

			DalnomexDataManager.SaveLocalSetting ();
		}

		#region GalleTec SDK

		/// <summary>
		/// Success marks the tap as started and resets the count. Failure retries after a second
		/// until RetryAuthTimes reaches MaxRetryAuthTimes, then re-enables the hit area for another
		/// tap and shows a message window.
		/// </summary>
		private void OnGalleTecAuthCheck(bool _isSuccess, object _userData)
		{
			if (_isSuccess) {
				this.isSuccess = _isSuccess;
				this._isTapStart = true;
				this.RetryAuthTimes = 0;
			} else {
				if (RetryAuthTimes >= MaxRetryAuthTimes) {
					this._backHitArea.enabled = true;
					this.RetryAuthTimes = 0;
					TalsaRa.MonoBehaviourExtendSingleton<GalletecManager>.Instance.OpenMsgWindowWithNoButton ("取得資料失敗，請重新點擊畫面嘗試登入", null);
					return;
				}

				this.StartCoroutine (this.RetryGalleTecAuth ());
				// The retry waits a second before calling, so the count is raised before the next
				// callback can arrive.
				this.RetryAuthTimes += 1;
			}
		}

		private IEnumerator RetryGalleTecAuth()
		{
			yield return new WaitForSeconds (1);
			GalleTec.API.GalleTecAuth("cht" , OnGalleTecAuthCheck, null);
		}

		/// <summary>
		/// Success shows a window whose OK restarts the app; failure uses the SDK's switch info to
		/// tell a user cancel from other errors.
		/// </summary>
		private void GalleTecAccountSwitch(bool _isSuccess, object _userData)
		{
			if (_isSuccess) {
				Debug.Log ("切換成功！");
				this.OpenSuccessMsgWindow (this.transform.parent.gameObject, "切換帳號成功，請重啟遊戲");
			} else {
				var switchInfo = GalleTec.API.GetSwitchAndBindInfo ();
				if (switchInfo.isCancelled) {
					this.OpenErrorMsgWindow (this.transform.parent.gameObject, "已取消");
				} else {
					this.OpenErrorMsgWindow (this.transform.parent.gameObject, "帳號切換失敗，請稍候再試");
				}
			}
		}
		#endregion GalleTec SDK

		/// <summary>
		/// Small window with the fatal-error title and no buttons added.
		/// </summary>
		private void OpenErrorMsgWindow(GameObject parent, string message) {
			var window = DalnomexCommonWindowBase.CreateCommonWindow (parent);
			window.SetTitle (Localize.Get("error_fatal.title"))
				.SetMessage (message)
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
				.Open ();
		}

		/// <summary>
		/// Its OK button restarts the app through GalleTec.
		/// </summary>
		private void OpenSuccessMsgWindow(GameObject parent, string message) {
			var window = DalnomexCommonWindowBase.CreateCommonWindow (parent);
			window.SetWindowSize (DalnomexCommonWindowBase.WindowSize.SIZE_S)
				.SetTitle (Localize.Get ("date_check.title"))
				.SetMessage (message)
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => GalleTec.API.RestartApp())
				.Open ();
		}
	}
}
