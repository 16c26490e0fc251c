/*
 * Builds one cell of the home menu list. It wires the menu buttons to tap handlers, lays out the
 * bottom rows, and shows capped badge counts for friends and gifts. Awake fixes the button layout,
 * sets the height to 859 and hooks the clicks. Start then runs the review-status coroutine and,
 * when it reports success, removes more buttons and takes 82 off the height. Most taps go through
 * OnTapTask to the HomeMenuWindow given by SetWindow, so SetWindow must run before any tap. The
 * web login button instead calls the API and shows the account and password, or the error, in a
 * popup.
 */
using UnityEngine;
using TalsaRa;
using System.Collections.Generic;
using GalleTec;
using Network;

namespace Home
{
	public class HomeMenuRealCell : ListRealCellBase
	{
		//===================================
		// const
		//===================================
		const float LAYOUT_HEIGHT = 859.0f;

		//===================================
		// serialize
		//===================================
		[SerializeField] private DalnomexButtonBase webLoginButton;
		[SerializeField] private UIWidget cell;
		[SerializeField] private UIWidget container;
		[SerializeField] private DalnomexButtonBase homeButton;
		[SerializeField] private DalnomexButtonBase questButton;
		[SerializeField] private DalnomexButtonBase cardButton;
		[SerializeField] private DalnomexButtonBase announceButton;
		[SerializeField] private DalnomexButtonBase giftButton;
		[SerializeField] private DalnomexButtonBase friendButton;
		[SerializeField] private DalnomexButtonBase storyButton;
		[SerializeField] private DalnomexButtonBase favoriteButton;
		[SerializeField] private DalnomexButtonBase profileButton;
		[SerializeField] private DalnomexButtonBase shopButton;
		[SerializeField] private DalnomexButtonBase itemButton;
		[SerializeField] private DalnomexButtonBase exchangeButton;
		[SerializeField] private DalnomexButtonBase helpButton;
		[SerializeField] private DalnomexButtonBase optionButton;
		[SerializeField] private DalnomexButtonBase dataButton;
		[SerializeField] private DalnomexButtonBase inviteButton;
		[SerializeField] private DalnomexButtonBase serialButton;
		[SerializeField] private DalnomexButtonBase titleButton;

		[SerializeField] private UILabel	giftBoxNotiLabel;   // プレゼントBOX通知ラベル
		[SerializeField] private UISprite	giftBoxNotiBase;    // プレゼントBOX通知粉み
		[SerializeField] private UILabel	friendNotiLabel;    // 友達通知ラベル
		[SerializeField] private UISprite	friendNotiBase;     // 友達通知粉み


		/// <summary>
		/// セルの高さ
		/// </summary>
		public float height { get; private set; }

		/// <summary>
		/// Receives every menu tap through OnTapTask; stays null until SetWindow is called.
		/// </summary>
		HomeMenuWindow window;
		
		public void SetWindow(HomeMenuWindow window)
		{
			this.window = window;
		}

		/// <summary>
		/// ウィンドウの中央のセルを真ん中にあわせる
		/// </summary>
		public void FixCenterPosition()
		{
			// Uses the current height, so the result changes once Start shrinks it: 859 gives y =
			// 429.5, and 777 gives 388.5.
			container.transform.localPosition = new Vector3(0, height / 2, 0);
		}

		void Awake()
		{
			height = LAYOUT_HEIGHT;

			// Native->ブラウザ連携機能ができるまでの間
			//ブラウザ連携ボタン・データ引継ぎ・データ修正・タイトル戻る　表示非表示
			var position = inviteButton.transform.localPosition;
			// The data and title buttons move to the serial button's old row before the serial
			// button itself moves; doing it the other way round would put all three on the invite
			// row.
			dataButton.transform.localPosition = new Vector3(dataButton.transform.localPosition.x, serialButton.y, 0);
			titleButton.transform.localPosition = new Vector3(titleButton.transform.localPosition.x, serialButton.y, 0);
			serialButton.transform.localPosition = new Vector3(serialButton.transform.localPosition.x, position.y, 0);
			Destroy(inviteButton.gameObject);
			

			// アノテーションで管理したつもりだったが、Galleryで上書きされているため再定義
			webLoginButton.onClick = () => API.WebLogin(WebLoginCallBack);
			homeButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.HOME);
			questButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.QUEST);
			cardButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.CARD);
			announceButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.ANNOUNCE);
			giftButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.GIFT);
			friendButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.FRIEND);
			storyButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.STORY);
			favoriteButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.FAVORITE);
			profileButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.PROFILE);
			shopButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.SHOP);
			itemButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.ITEM);
			exchangeButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.EXCHANGE);
			helpButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.HELP);
			optionButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.OPTION);
			dataButton.onClick = () => OnTapTask(HomeMenuWindow.MenuType.DATA_TAKEOVER);
			serialButton.onClick = () =>
			{
				SerialNumber.SerialNumberInput.ShowSerialNumberWindow(transform.root.gameObject
					, () => SceneManager.RequestScene(ProjectScene.HomeScene));
			};
			titleButton.onClick = () =>
			{
				API.RefreshToken();
				OnTapTask(HomeMenuWindow.MenuType.TITLE_BACK);
			};

			// Applies the 859 height to the cell widget; Start may apply a smaller one later.
			cell.height = (int)height;
		}

		void Start()
		{
			Vector3 buttonPosition = Vector3.zero;
			// buttonPosition is replaced inside the callback, so its initial value is never used
			// for layout.
			StartCoroutine(GalletecManager.Instance.GetAPPReviewStat(success =>
			{
				if(success)
				{
					buttonPosition = serialButton.transform.localPosition;
					dataButton.transform.localPosition = new Vector3(dataButton.transform.localPosition.x, buttonPosition.y, 0);
					titleButton.transform.localPosition = new Vector3(titleButton.transform.localPosition.x, buttonPosition.y, 0);
					Destroy(webLoginButton.gameObject);
					Destroy(serialButton.gameObject);
					Destroy(dataButton.gameObject);
					// Removes one row from the height: 859 becomes 777.
					height -= 82f;
				}
				
				// Applied whether or not success was reported, so the widget always ends up with
				// the final height.
				cell.height = (int)height;
			}));
		}
		

		public void UpdateNoti(Dictionary<HomeMenuController.NotiType, int> notiCountList)
		{

			int friend = 0;
			int gift = 0;

			//================================
			// 友達通知
			//====================================
			notiCountList.TryGetValue(HomeMenuController.NotiType.FRIEND, out friend);
			notiCountList.TryGetValue(HomeMenuController.NotiType.GIFT, out gift);

			// The cap of 99 is passed to ConvertMaxQuantityText along with the raw count to build
			// the badge text.
			friendNotiLabel.text = Utility.ConvertMaxQuantityText(99, friend);
			giftBoxNotiLabel.text = Utility.ConvertMaxQuantityText(99, gift);

			// A badge label and its base sprite are shown together only for a count above 0; zero
			// or negative counts hide both.
			giftBoxNotiLabel.enabled = giftBoxNotiBase.enabled = (gift > 0);
			friendNotiLabel.enabled = friendNotiBase.enabled = (friend > 0);
		}

		/// <summary>
		/// 各メニューのタスク
		/// </summary>
		/// <param name="type"></param>
		void OnTapTask(HomeMenuWindow.MenuType type)
		{
			// Throws a null reference exception if SetWindow has not run yet.
			window.OnTapCallback(type);
		}

		#region
		// ブラウザログイン
		public void WebLoginCallBack(bool _isSuccess, object _userData)
		{
			// Login info is read in both branches: it supplies the account and password on success
			// and the error text on failure.
			var loginInfo = API.GetWebLoginInfo();

			if(_isSuccess)
			{
				OpenWebLogin(WebLoginMessage(loginInfo.account, loginInfo.password),
					transform.root.gameObject,
					() => SceneManager.RequestScene(ProjectScene.HomeScene)
					);
			}
			else
			{
				string message = string.Empty;
				// A null error falls back to the generic localized message; any other error text,
				// even an empty one, is shown as it is.
				if (loginInfo.error == null)
				{
					message = Localize.Get("ui.popup.weblogin.error");
				}
				else
				{
					message = loginInfo.error;
				}
				OpenWebLogin(message,
					transform.root.gameObject,
					() => SceneManager.RequestScene(ProjectScene.HomeScene)
					);
			}
		}


		public static void OpenWebLogin(string message, GameObject parent, System.Action onSceneChangeHandler)
		{
			// Static, so it can be used without a cell. The popup gets a fixed title, the small
			// size and a single OK button that only closes it.
			var window = DalnomexCommonWindowBase.CreateCommonWindow(parent);

			window.SetTitle("訊息").SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S).SetMessage(message)
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => { window.Close(); });
			window.Open();
		}

		private string WebLoginMessage(string account, string password)
		{
			// Puts the account label and value on one line and the password label and value on the
			// next, then a blank line before the closing message.
			return Localize.Get("ui.popup.weblogin.account") + account + "\n" +
				Localize.Get("ui.popup.weblogin.password") + password + "\n\n" +
				Localize.Get("ui.popup.weblogin.message");
		}
		#endregion
	}
}
