/*
 * Shows a confirmation popup before spending quartz, arena medals, tickets, a continue or a quest
 * key. OpenWindow stores the accept action, looks up the item name in master data, creates a
 * common window, instantiates the content prefab and fills it by type and price, then adds accept
 * and cancel buttons and opens it. Title, message and content share one rule: a positive price or
 * BATTLE_CONTINUE picks the per-type text, anything else picks the free-gacha text. Accept closes
 * the window through a coroutine and only then runs the stored action, while cancel runs onCancel
 * and closes at once.
 */
using UnityEngine;
using System.Collections;

namespace Home
{
	public class UseQuartzWindow : TalsaRa.MonoBehaviourExtend
	{
		public enum MessageType{
			USE_QUARTZ_GACHA,	//通常連結：課金・無料
			SHORT_QUARTZ_GACHA,	//通常連結：課金・無料
			USE_PAIDQUARTZ_GACHA,	//課金クォーツガチャ：課金・無料
			SHORT_PAIDQUARTZ_GACHA,	//課金クォーツガチャ：課金・無料

			USE_ARENAMEDAL_GACHA,	//闘技場メダルガチャ：無料のみ
			USE_TICKET_GACHA,	//チケット：無料のみ

			/// <summary>
			/// Members up to USE_TICKET_GACHA take 0 to 5 implicitly, so USE_QUEST_KEY = 6 follows
			/// them without a clash and BATTLE_CONTINUE sits apart at 50.
			/// </summary>
			BATTLE_CONTINUE = 50,//コンティニュー
			USE_QUEST_KEY = 6,//クエストキークリア
		}

		/// <summary>
		/// Instantiated anew on each OpenWindow call.
		/// </summary>
		[SerializeField]
		private UseQuartzContent _prefab;

		/// <summary>
		/// Hold the latest popup and content; another OpenWindow call replaces them and
		/// _AcceptAction, so a pending accept then closes the newer window.
		/// </summary>
		DalnomexCommonWindowBase _basePopup;
		UseQuartzContent _content;

		//Acceptアクション
		System.Action _AcceptAction;


		/// <summary>
		/// With no item id, the title, message and content get an empty item name.
		/// </summary>
		public void OpenWindow(GameObject parent, MessageType type, int before, int price, System.Action onAccept, System.Action onCancel = null)
		{
			OpenWindow(parent, type, before, price, null, onAccept, onCancel);
		}


		public void OpenWindow(GameObject parent, MessageType type, int before, int price, string itemId, System.Action onAccept, System.Action onCancel = null)
		{
			//アクションセット
			_AcceptAction = onAccept;

			string itemName = string.Empty;
			//アーティファクト/装備/特訓アイテム名称を取得
			if(itemId != null)
			{
				// Quest keys are looked up in the key item master and everything else in the item
				// master; an unknown id leaves the name empty.
				if(type == MessageType.USE_QUEST_KEY)
				{
					var keyItemInfo = DalnomexDataManager.GetMaster().GetKeyItem(itemId);
					if(keyItemInfo != null){
						itemName = keyItemInfo.name;
					}
				}
				else
				{
					var itemInfo = DalnomexDataManager.GetMaster().GetItemInfo(itemId);
					if(itemInfo != null){
						itemName = itemInfo.name;
					}
				}
			}

			_basePopup = DalnomexCommonWindowBase.CreateCommonWindow(parent);

			_basePopup
				.SetTitle(_GetTitle(type, price, itemName))
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M);

			//クォーツ消費確認移行
			_content = Instantiate(_prefab);

			// May go negative: before 2 and price 3 give after -1, which the content shows as is
			// and which, for USE_QUEST_KEY, disables accept below.
			int after = before - price;
			// A price of zero or less on any type except BATTLE_CONTINUE falls to the free layout,
			// e.g. USE_TICKET_GACHA at price 0; a continue keeps its cost layout even at 0.
			if(price > 0 || type == MessageType.BATTLE_CONTINUE)
			{
				switch (type)
				{
					case MessageType.USE_QUARTZ_GACHA:
					case MessageType.USE_PAIDQUARTZ_GACHA:
						_content.SetQuartzConfirm(_GetMessage(type, price), before, after);
						break;
					case MessageType.SHORT_QUARTZ_GACHA:
					case MessageType.SHORT_PAIDQUARTZ_GACHA:
						_content.SetQuartzShort(_GetMessage(type, price), before, after);
						break;
					case MessageType.USE_ARENAMEDAL_GACHA:
						_content.SetMedalConfirm(_GetMessage(type, price, itemName), before, after, itemId);
						break;
					case MessageType.USE_TICKET_GACHA:
						_content.SetTicketConfirm(_GetMessage(type, price), before, after, itemId);
						break;
					case MessageType.BATTLE_CONTINUE:
						_content.SetContinueConfirm(_GetMessage(type, price), _GetSubMessage(type), before, after);
						break;
					case MessageType.USE_QUEST_KEY:
						// after < 0 switches the sub message to the error text naming the key
						// item.
						_content.SetKeyItemConfirm(_GetMessage(type, price, itemName), _GetSubMessage(type, itemName, after < 0), before, after, itemId);
						break;
				}

			}
			else
			{
				_content.SetFreeGachaConfirm(_GetMessage(type, price));
			}

			// Must come after CreateCommonWindow, because _GetAcceptButton parents the button to
			// _basePopup and returns null without it.
			DalnomexWindowButton button = _GetAcceptButton(type);

			//無料キークエリありパターン
			if(type == MessageType.USE_QUEST_KEY && after < 0)
			{
				//選択させない
				button.Disable();
				// The button stays visible but dimmed and unclickable while the key count is
				// short.
				button.widget.alpha = 0.6f;
			}

			_basePopup
				.AddContents(_content.gameObject)
				.AddButton(button)
				.AddButton(_GetCancelButtonType(type), () =>
				{
					// onCancel runs before the window closes, the reverse of the accept path.
					if(onCancel != null){onCancel();}
                    _basePopup.Close();
				})
				.Open();
		}

		//プレフラブ用のOnClickAction
		void _OnClickAccept()
		{
			//プレフラブ方式にしたためここでWindowを閉じる
			StartCoroutine(_CloseAction());
		}

		/// <summary>
		/// Waits for the close coroutine to finish, so the accept action runs only after the window
		/// is gone.
		/// </summary>
		IEnumerator _CloseAction()
		{
			yield return StartCoroutine(_basePopup.CloseCoroutine());

			//アクション実行
			if(_AcceptAction != null){_AcceptAction();}
		}


		//--------------------------------------------------------------------------
		//タイトル取得
		//--------------------------------------------------------------------------
		string _GetTitle(MessageType type, int price, string itemName = "")
		{
			// Uses the same test as OpenWindow, so the title matches the content layout.
			if(price > 0 || type == MessageType.BATTLE_CONTINUE)
			{
				switch (type)
				{
					case MessageType.USE_QUARTZ_GACHA:
						return Localize.Get("gacha_confirm.normal_quartz.title");
					case MessageType.USE_PAIDQUARTZ_GACHA:
						return Localize.Get("gacha_confirm.paid_quarz.title");
					case MessageType.SHORT_QUARTZ_GACHA:
					case MessageType.SHORT_PAIDQUARTZ_GACHA:
						return Localize.Get("gacha_error.short_quartz.title");
					case MessageType.USE_ARENAMEDAL_GACHA:
						return Localize.Get("gacha_arena_confirm.title", itemName);
					case MessageType.USE_TICKET_GACHA:
						return Localize.Get("gacha_confirm.ticket.title");
					case MessageType.BATTLE_CONTINUE:
						return Localize.Get("game.fail_title");
					case MessageType.USE_QUEST_KEY:
						return Localize.Get("home.keyquest.confirm.title");
				}
			}
			else
			{
				return Localize.Get("gacha_confirm.free.title");
			}
			// Reached only for a value outside the listed enum members.
			return string.Empty;
		}

		//--------------------------------------------------------------------------
		//メッセージ取得
		//--------------------------------------------------------------------------
		string _GetMessage(MessageType type, int price, string itemName = "")
		{
			// price and itemName are passed to Localize.Get as arguments for the localized text.
			if(price > 0 || type == MessageType.BATTLE_CONTINUE)
			{
				switch (type)
				{
					case MessageType.USE_QUARTZ_GACHA:
						return Localize.Get("gacha_confirm.normal_quartz.message", price);
					case MessageType.USE_PAIDQUARTZ_GACHA:
						return Localize.Get("gacha_confirm.paid_quartz.message", price);
					case MessageType.SHORT_QUARTZ_GACHA:
						return Localize.Get("gacha_error.short_quartz.message");//モーダルにそのまま出すタイプ
					case MessageType.SHORT_PAIDQUARTZ_GACHA:
						return Localize.Get("gacha_error.short_paidquartz.message");//モーダルにそのまま出すタイプ
					case MessageType.USE_ARENAMEDAL_GACHA:
						return Localize.Get("gacha_arena_confirm.message", itemName, price);
					case MessageType.USE_TICKET_GACHA:
						return Localize.Get("gacha_confirm.ticket.message", price);
					case MessageType.BATTLE_CONTINUE:
						return Localize.Get("game.continue_cost", price);
					case MessageType.USE_QUEST_KEY:
						//クエスト名は伏せるパターン
						return Localize.Get("home.keyquest.confirm.message", itemName, price);
				}
			}
			else
			{
				return Localize.Get("gacha_confirm.free.message");
			}
			return string.Empty;
		}

		//--------------------------------------------------------------------------
		//サブメッセージ取得
		//--------------------------------------------------------------------------
		string _GetSubMessage(MessageType type, string itemName = null, bool isError = false)
		{
			// Only a continue and a quest key have a sub message; every other type gets an empty
			// string.
			switch (type)
			{
				case MessageType.BATTLE_CONTINUE:
					return Localize.Get("game.continue_confirm");
				case MessageType.USE_QUEST_KEY:
					if(isError){
						//クエスト名は伏せるパターン
						return Localize.Get("home.keyquest.confirm.error", itemName);
					}
					else{
						//クエスト名は伏せるパターン
						return Localize.Get("home.keyquest.confirm.noti");
					}
			}
			return string.Empty;
		}

		//--------------------------------------------------------------------------
		//キャンセルボタンのタイプ取得
		//--------------------------------------------------------------------------
		DalnomexCommonWindowBase.ButtonType _GetCancelButtonType(MessageType type)
		{
			// A continue offers No instead of Cancel; every other type uses Cancel.
			switch (type)
			{
				case MessageType.BATTLE_CONTINUE:
					return DalnomexCommonWindowBase.ButtonType.DOUBLE_NO;
			}
			return DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL;
		}

		//--------------------------------------------------------------------------
		//承諾ボタンの生成
		//--------------------------------------------------------------------------
		DalnomexWindowButton _GetAcceptButton(MessageType type)
		{
			if(_basePopup == null){
				Debug.LogError("Base popup not found.");
				return null;
			}

			//ダイアログ共通にしたためボタンの横並びはしないので仕方ないからここで_CreateWindowButton相当の処理を実行
			DalnomexWindowButton button = DalnomexWindowButton.CreateWindowButton(_basePopup.baseSprite.gameObject);
			// One depth above the popup's base sprite, so the button draws over it.
			button.widget.depth = _basePopup.baseSprite.depth + 1;
			button.playSEType = DalnomexButtonBase.ButtonSEType.OK;

			string buttonLabel = string.Empty;
			switch (type)
			{
				case MessageType.USE_QUARTZ_GACHA:
				case MessageType.USE_PAIDQUARTZ_GACHA:
				case MessageType.USE_ARENAMEDAL_GACHA:
				case MessageType.USE_TICKET_GACHA:
					button.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
					buttonLabel = Localize.Get("gacha_confirm.button.title");
					break;
				case MessageType.SHORT_QUARTZ_GACHA:
				case MessageType.SHORT_PAIDQUARTZ_GACHA:
					button.SetButtonColor(DalnomexWindowButton.ButtonColor.CYAN);
					buttonLabel = Localize.Get("gacha_error.button.title");
					break;
				case MessageType.BATTLE_CONTINUE:
					button.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
					buttonLabel = Localize.Get("game.message_yes");
					break;
				case MessageType.USE_QUEST_KEY:
					button.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
					buttonLabel = Localize.Get("ui.popup.ok");
					break;
			}
			// _OnClickAccept is the click handler, so accept goes through the close coroutine; the
			// button sits on the right of a two-button row.
			button.Setup(_basePopup.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, buttonLabel, _OnClickAccept);

			return button;
		}

	}
}
