/*
 * A list cell that shows one exchange-shop entry and runs its exchange flow. UpdateCellView stores
 * the entry, and InitView fills in the icon, name, quantity and stock or limit text, then the
 * point, material or card panels for the exchange type. The count buttons change
 * _virtual.itemCount through CalcItemNum, which keeps it between 1 and exchangeMaxCount. The
 * exchange button runs ExchangeCoroutine: a confirm window, a date check, a server request, a
 * success window and, for a first-time card or dress, a new-item popup. Instances come from
 * Initialize, which sets _parent and the icon controller that InitView and the windows use.
 */
using TalsaRa;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
	public class ExchangeItemListRealCell : ListRealCellBase
	{
			// ■定数 ---------------------------------------------------

			// アイコンの深度
			private const int ICON_DEPTH = 10;

			// ■シリアライズフィールド ---------------------------------------------------

			[SerializeField]
			private GameObject _icon;
			[SerializeField]
			private UILabel _itemNameLabel;
			[SerializeField]
			private UILabel _stockLabel;
			[SerializeField]
			private UILabel _stockTitleLabel;
			[SerializeField]
			private UILabel _stockTextLabel;
			/// <summary>
			/// Up to two limit rows, filled by index together with _stockLimitValue and
			/// _limitTitleLabel. SetStockText always reads entries 0 and 1.
			/// </summary>
			[SerializeField]
			private GameObject[] _stockLimitGroups;
			[SerializeField]
			private UILabel[] _stockLimitValue;
			[SerializeField]
			private UILabel[] _limitTitleLabel;
			[SerializeField]
			private UIWidget _stockLimitBase;
			[SerializeField]
			private UILabel _numLabel;
			[SerializeField]
			private ExchangeItemAddButton _addButton;
			[SerializeField]
			private ExchangeItemAddButton _reduceButton;
			[SerializeField]
			private DalnomexButtonBase _numButton;
			[SerializeField]
			private DalnomexButtonBase _exchangeButton;
			[SerializeField]
			private UIWidget _baseWidget;
			[SerializeField]
			private GameObject _numGroup;
			[SerializeField]
			private GameObject _parameterGroup;
			[SerializeField]
			private UILabel healthLabel;
			[SerializeField]
			private UILabel attackLabel;
			[SerializeField]
			private UILabel defenseLabel;
			[SerializeField]
			private UILabel speedLabel;
			[SerializeField]
			private GameObject _cardNameGroup;
			[SerializeField]
			private GameObject _materialGroup;
			/// <summary>
			/// Material slots matched to info.materials by index. SetMaterial hides the spare
			/// slots, and CalcItemNum indexes them by material index for EVENT exchanges.
			/// </summary>
			[SerializeField]
			private ExchangeMaterialObject[] _materialItems;
			[SerializeField]
			private ExchangePointObject _point;
			[SerializeField]
			private Home.Gacha.NewItemGet _newItemPopup;
			[SerializeField]
			private UISprite _lunaIconSprite;
			[SerializeField]
			private UISprite _coinIconSprite;

			// ■プライベート変数 ---------------------------------------------------

			private ExchangeItemListVirtualCell _virtual;
			/// <summary>
			/// Host object for the confirm, success, error and new-item windows.
			/// </summary>
			private GameObject _parent;
			private DalnomexThumbnailController _itemIconController;
			/// <summary>
			/// Snapshot of the user's characters taken just before the exchange request. After
			/// success it is compared with current data to find characters the exchange added.
			/// </summary>
			private List<UserCharacterInfo> _prevCharaInfoList;
			/// <summary>
			/// Keeps the long-press loop in _CountItemAuto running. A tap, a release or reaching a
			/// count limit clears it.
			/// </summary>
			private bool _isAutoCounting;

			/// <summary>
			/// Widgets recoloured with the card attribute colour by SetUIColor.
			/// </summary>
			[SerializeField]
			private List<UIWidget> changeColorWidgets = new List<UIWidget>();

			// ■公開プロパティ ---------------------------------------------------

			// 交換成功時のコールバック
			public System.Action<List<ExchangeListInfo>> OnExchangeSuccess { get; set; }

			// ウィンドウ開いた際のコールバック
			public System.Action OnWindowOpen { get; set; }

			// ウィンドウ閉じた際のコールバック
			public System.Action OnWindowClose { get; set; }

			// Anchor計算用
			public UIWidget BaseWidget{ get{ return _baseWidget; } }

			// ■パブリックメソッド ---------------------------------------------------

			// 初期化
			public void Awake()
			{
					// A tap steps the count by one, a long press starts auto-counting, and a
					// release stops it.
					_addButton.onClick = this.OnAddButton;
					_addButton.onLongPress = this.OnLongPressAddButton;
					_addButton.onRelease = this.OnReleaseCountButton;

					_reduceButton.onClick = this.OnReduceButton;
					_reduceButton.onLongPress = this.OnLongPressReduceButton;
					_reduceButton.onRelease = this.OnReleaseCountButton;

					_numButton.onClick = this.OnNumButton;

					_exchangeButton.onClick = OnExchangeButton;
			}

			// セル生成
			public static ExchangeItemListRealCell Initialize(ExchangeItemListRealCell obj, GameObject parent)
			{
					// Each clone gets its own size-M thumbnail controller built on its _icon
					// object, with background and detail window enabled.
					var instNode = UnityEngine.Object.Instantiate(obj);
					instNode._parent = parent;
					instNode._itemIconController = DalnomexThumbnailController.Create(instNode._icon, DalnomexThumbnailController.ThumbSize.SIZE_M);
					instNode._itemIconController.SetDepthWithRoot(ICON_DEPTH);
					instNode._itemIconController.ActiveBackground(true);
					instNode._itemIconController.ActiveDetailWindow(true);

					return instNode;
			}

			// ■プライベートメソッド ---------------------------------------------------

			// 表示内容の更新
			protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData)
			{
					// InitView reads _virtual without a null check, so the cell data must be an
					// ExchangeItemListVirtualCell.
					_virtual = newCellData as ExchangeItemListVirtualCell;

					this.InitView();
			}

			private void InitView()
			{
					// Only the first reward drives the icon, so the list must hold at least one
					// entry.
					var rewardList = RewardHelper.GetNormalRewardInfoList(_virtual.itemInfo.reward);
					_itemIconController.UpdateReward(rewardList[0]);
					if (rewardList[0].type == GameEnum.RewardType.POINT || rewardList[0].type == GameEnum.RewardType.QUARTZ || rewardList[0].type == GameEnum.RewardType.EXCHANGE_MATERIAL)
					{
							_itemIconController.UpdateRewardExpand(rewardList[0]);
					}

					_itemNameLabel.text = _virtual.GetItemName();
					_numLabel.text = Localize.Get("exchange.quantity", new object[] { _virtual.itemCount });

					SetStockText();

					// Every panel is reset to a default before the type branches switch on their
					// own. A repeated UpdateCellView therefore leaves no panel from the previous
					// entry visible.
					_numGroup.SetActive(true);
					_cardNameGroup.SetActive(false);
					_parameterGroup.SetActive(false);
					_materialGroup.SetActive(false);
					_point.SetActive(false);

					// EVENT shows materials; POINT and SELL_POINT show the point cost with the
					// luna or coin icon; ITEM shows card stats, materials and the possession
					// count. Any other type keeps only the quantity group.
					if (_virtual.exchangeType == GameEnum.ExchangeType.EVENT)
					{
							SetMaterial();
					}
					else if (_virtual.exchangeType == GameEnum.ExchangeType.POINT)
					{
							SetPoint();

							_lunaIconSprite.enabled = true;
							_coinIconSprite.enabled = false;
					}
					else if (_virtual.exchangeType == GameEnum.ExchangeType.SELL_POINT)
					{
							SetPoint();
							_coinIconSprite.enabled = true;
							_lunaIconSprite.enabled = false;
					}
					else if (_virtual.exchangeType == GameEnum.ExchangeType.ITEM)
					{
							SetCardParameter();
							SetMaterial();

							// Runs after SetStockText, so for entries with no limits it replaces
							// the stock text with the possession count.
							SetPossessText();
					}

					// Sets the add and reduce buttons from the current count.
					CheckMaterialShortage();
					// Exchange is possible only when at least one unit is affordable.
					SetActiveExchangeButton((_virtual.exchangeMaxCount > 0));
			}

			// ポイント設定
			private void SetPoint()
			{
					// Sets the per-unit cost of the first material. CalcItemNum then adds quantity
					// times each count change.
					_point.SetValue(_virtual.info.materials[0].quantity);
					_point.SetActive(true);
			}

			// 素材情報設定
			private void SetMaterial()
			{
					_materialGroup.SetActive(true);

					// The shown requirement is quantity times itemCount: a quantity of 3 at count
					// 4 shows 12.
					for (int i = 0; i < _materialItems.Length; i++)
					{
							if (i < _virtual.info.materials.Count)
							{
									_materialItems[i].SetActive(true);
									// An empty itemId means the cost is an exchange material,
									// looked up in that master; otherwise it is a normal item.
									if (string.IsNullOrEmpty(_virtual.info.materials[i].itemId))
									{
											_materialItems[i].Setup(DalnomexDataManager.GetMaster().GetMaterialInfo(_virtual.info.materials[i].exchangeMaterialId), _virtual.info.materials[i].quantity * _virtual.itemCount, _virtual.info.materials[i].stock);
									}
									else
									{
											_materialItems[i].Setup(DalnomexDataManager.GetMaster().GetItemInfo(_virtual.info.materials[i].itemId), _virtual.info.materials[i].quantity * _virtual.itemCount, _virtual.info.materials[i].stock);
									}
							}
							else
							{
									_materialItems[i].SetActive(false);
							}
					}
			}

			// カードパラメータ設定
			private void SetCardParameter()
			{
					// With no parameter the stat and name groups stay hidden, but the quantity
					// group is still hidden below.
					var parameter = _virtual.GetParameter();
					if (parameter != null)
					{
							healthLabel.text = string.Empty + parameter.health;
							attackLabel.text = string.Empty + parameter.attack;
							defenseLabel.text = string.Empty + parameter.defense;
							speedLabel.text = string.Empty + parameter.speed;

							_parameterGroup.SetActive(true);

							// The card attribute picks the colour used for changeColorWidgets.
							SetUIColor(GameDefine.ATTRIBUTE_COLOR[_virtual.GetAttribute()]);

							_cardNameGroup.SetActive(true);
					}

					_numGroup.SetActive(false);

					// When the entry has a long-press handler, the icon's detail window is turned
					// off. Its long press then passes the card info to that handler instead.
					if (_virtual.onLongPress != null)
					{
							_itemIconController.ActiveDetailWindow(false);
							_itemIconController.button.onLongPress = () => {
									_virtual.onLongPress(_virtual.GetCardInfo());
							};
					}
			}

			// 残り数文言設定
			private void SetStockText()
			{
					// デフォルトは非表示
					_stockLimitGroups[0].SetActive(false);
					_stockLimitGroups[1].SetActive(false);

					// A negative monthly or daily stock means that limit is absent. With neither
					// present, the general stock is shown, and a negative stock is shown as
					// infinite.
					if (_virtual.info.monthlyStock < 0 && _virtual.info.dailyStock < 0)
					{
							// 制限がなにもない場合
							_stockTitleLabel.text = Localize.Get("exchange.label.stock");

							int stock = _virtual.info.stock;

							if (stock < 0)
							{
									_stockLabel.text = string.Empty;
									_stockTextLabel.text = Localize.Get("exchange.infinit");
							}
							else
							{
									_stockTextLabel.text = string.Empty;
									_stockLabel.text = Utility.ConvertItemMaxQuantityText(stock);
							}

							// Only a stock of exactly 0 turns pink; unlimited and positive stock
							// stay white.
							if (stock == 0)
							{
									_stockLabel.color = DalnomexLabelColor.COLOR_DANGER_PINK1;
									_stockTextLabel.color = DalnomexLabelColor.COLOR_DANGER_PINK1;
							}
							else
							{
									_stockLabel.color = Color.white;
									_stockTextLabel.color = Color.white;
							}

					}
					else
					{
							// 何かしらの制限がある
							// まずは残り数を初期化
							_stockTitleLabel.text = Localize.Get("exchange.label.stock.has_limit");
							_stockLabel.text = string.Empty;
							_stockTextLabel.text = string.Empty;

							// 制限リストを作る
							var limitList = new List<ExchangeLimitType>();
							// Monthly is listed before daily, giving at most two rows. The right
							// anchor is set to 4 for two rows and 80 for one.
							var limitStockList = new List<int>();
							if (_virtual.info.monthlyStock >= 0)
							{
									limitList.Add(ExchangeLimitType.MONTHLY);
									limitStockList.Add(_virtual.info.monthlyStock);
							}
							if (_virtual.info.dailyStock >= 0)
							{
									limitList.Add(ExchangeLimitType.DAILY);
									limitStockList.Add(_virtual.info.dailyStock);
							}

							// セットする
							for (int i = 0; i < limitList.Count; i++)
							{
									_stockLimitGroups[i].SetActive(true);

									// 2つ以上ならstockとの小さい方を使う。それ以外はそのままの値を
									int stock = (i <= 0) ? limitStockList[i] : Mathf.Min(limitStockList[i], limitStockList[i - 1]);

									// The second row shows the smaller of its limit and the first
									// row's: monthly 5 and daily 8 shows the daily row as 5.
									_stockLimitValue[i].text = Utility.ConvertItemMaxQuantityText(stock);

									// 0の制限なら色を変える
									if (stock == 0)
									{
											_stockLimitValue[i].color = DalnomexLabelColor.COLOR_DANGER_PINK1;
									}
									else
									{
											_stockLimitValue[i].color = Color.white;
									}

									// ラベル文言を修正
									switch (limitList[i])
									{
											// Row titles follow the limit type in that row, not
											// the row index.
											case ExchangeLimitType.MONTHLY:
													_limitTitleLabel[i].text = Localize.Get("exchange.label.stock.month");
													break;
											case ExchangeLimitType.DAILY:
													_limitTitleLabel[i].text = Localize.Get("exchange.label.stock.today");
													break;
									}
							}

							// Anchorをいじっている
							_stockLimitBase.rightAnchor.absolute = (limitList.Count > 1) ? 4 : 80;
					}
			}

			// 所持数文言設定
			private void SetPossessText()
			{
					// Entries with any limit keep the limit rows, so the possession count is shown
					// only when there are no limits.
					if (_virtual.info.monthlyStock >= 0 || _virtual.info.dailyStock >= 0)
					{
							return;
					}

					_stockTitleLabel.text = Localize.Get("exchange.label.possess");
					_stockTextLabel.text = string.Empty;
					_stockLabel.text = Utility.ConvertItemMaxQuantityText(_virtual.GetPossessNum());
					_stockLabel.color = Color.white;
			}

			// UIカラー設定
			private void SetUIColor(Color color)
			{
					foreach (UIWidget widget in changeColorWidgets)
					{
							widget.color = color;
					}
			}

			// 個数ボタン
			private void OnAddButton()
			{
					// A plain tap also cancels any auto-counting still running.
					_isAutoCounting = false;
					CalcItemNum(1);
			}

			// 個数ボタン
			private void OnReduceButton()
			{
					_isAutoCounting = false;
					CalcItemNum(-1);
			}

			// 個数ボタン長押し
			private void OnLongPressAddButton()
			{
					// Starts a coroutine per long press; it ends once _isAutoCounting is cleared.
					_isAutoCounting = true;
					StartCoroutine(_CountItemAuto(true));
			}

			// 個数ボタン長押し
			private void OnLongPressReduceButton()
			{
					_isAutoCounting = true;
					StartCoroutine(_CountItemAuto(false));
			}

			// 個数ボタンリリース
			private void OnReleaseCountButton()
			{
					_isAutoCounting = false;
			}

			// 個数長押し
			private IEnumerator _CountItemAuto(bool isAdd)
			{
					// The first five ticks step by 1, and later ticks step by 10, every 0.3
					// seconds. From count 1 with max 30, that is 2, 3, 4, 5, 6, then 16, then 26.
					// The next +10 is cut to +4 by CalcItemNum, reaching 30, and
					// CheckMaterialShortage then clears the flag.
					int countTime = 0;
					while (_isAutoCounting)
					{
							if (countTime < 5)
							{
									CalcItemNum(isAdd ? 1 : -1);
									countTime++;
							}
							else
							{
									CalcItemNum(isAdd ? 10 : -10);
							}

							yield return new WaitForSeconds(0.3f);
					}
			}

			// 数値ボタン
			private void OnNumButton()
			{
			}

			// 交換を確認
			private void OnExchangeButton()
			{
					// Fires before validation; the error window's close action calls OnWindowClose
					// to match it.
					if (OnWindowOpen != null)
					{
							OnWindowOpen();
					}

					// Only a stock of exactly 0 blocks here; a negative stock means unlimited.
					if (_virtual.info.stock == 0)
					{
							CreateErrorWindow(Localize.Get("exchange.no_stock"));
							return;
					}

					// Asks for more than the materials allow.
					if (_virtual.itemCount > _virtual.exchangeMaxCount)
					{
							CreateErrorWindow(Localize.Get("exchange.not_enough_material"));
							return;
					}

					// Runs on _dragArea's MonoBehaviour, so the coroutine's lifetime follows that
					// object rather than this cell.
					_dragArea.StartCoroutine(this.ExchangeCoroutine());
			}

			// アイテムの個数計算
			private void CalcItemNum(int num)
			{
					int calcNum;
					if (_virtual.itemCount + num > 0)
					{
							// The change is clamped so the count stays in 1..exchangeMaxCount. At
							// count 3 with max 5, a step of +10 gives +2, reaching 5. A step of
							// -10 takes the else branch and gives -2, reaching 1.
							calcNum = _virtual.itemCount + num > _virtual.exchangeMaxCount ? _virtual.exchangeMaxCount - _virtual.itemCount : num;
					}
					else
					{
							calcNum = -(_virtual.itemCount - 1);
					}

					// Material and point displays are shifted by the clamped change, not
					// recomputed from the count.
					if (_virtual.exchangeType == GameEnum.ExchangeType.EVENT)
					{
							for (int i = 0; i < _virtual.info.materials.Count; i++)
							{
									_materialItems[i].AddValue(_virtual.info.materials[i].quantity * calcNum);
							}
					}
					else if (_virtual.exchangeType == GameEnum.ExchangeType.POINT || _virtual.exchangeType == GameEnum.ExchangeType.SELL_POINT)
					{
							_point.AddValue(_virtual.info.materials[0].quantity * calcNum);
					}

					_virtual.itemCount += calcNum;

					_numLabel.text = Localize.Get("exchange.quantity", new object[] { _virtual.itemCount });

					CheckMaterialShortage();
			}

			// 素材不足チェック
			private void CheckMaterialShortage()
			{
					// Reduce is off at count 1. Add is off at the maximum, or when nothing is
					// affordable.
					_reduceButton.SetButtonActive(_virtual.itemCount != 1);
					_addButton.SetButtonActive(_virtual.exchangeMaxCount > 0 && _virtual.itemCount < _virtual.exchangeMaxCount);

					// Stops any long-press loop as soon as a bound is reached.
					if (_virtual.itemCount == 1 || _virtual.exchangeMaxCount <= 0 || _virtual.itemCount >= _virtual.exchangeMaxCount)
					{
							_isAutoCounting = false;
					}
			}

			/// <summary>
			/// A disabled button is also faded to 0.3 alpha.
			/// </summary>
			private void SetActiveExchangeButton(bool active)
			{
					if (active)
					{
							_exchangeButton.Enabled();
							_exchangeButton.widget.alpha = 1.0f;
					}
					else
					{
							_exchangeButton.Disable();
							_exchangeButton.widget.alpha = 0.3f;
					}
			}

			/// <summary>
			/// isNext becomes true only from the OK button, so cancelling or any other close ends
			/// the flow after the window is gone.
			/// </summary>
			private IEnumerator ExchangeCoroutine()
			{
					// 確認ウィンドウの戻り値
					var isNext = false;
					// The master exchange record supplies the term end shown in the confirmation.
					var itemInfo = DalnomexDataManager.GetMaster().GetExchangeInfo(_virtual.exchangeId);
					if (itemInfo == null)
					{
							CreateErrorWindow(Localize.Get("exchange.not_found_data"));
							yield break;
					}

					// Captures the current stock, limits, totals, possession and count. Its stock
					// is updated after the server replies.
					var dto = new ExchangeItemObjectDto(_virtual.itemInfo.reward, _virtual.GetItemName(), _virtual.info.stock, _virtual.info.monthlyStock, _virtual.info.dailyStock, _virtual.GetTotalAmount(), _virtual.GetPossessNum(), _virtual.itemCount, itemInfo.detail.term.end);

					// 確認ウィンドウ表示
					var confirmWindow = ExchangeConfirmWindow.Create(_parent);
					// Cancel reports OnWindowClose; OK closes without it, since the flow goes on
					// to later windows.
					confirmWindow.SetItemInfo(_virtual.info, dto, _virtual.exchangeType).AddButton<ExchangeConfirmWindow>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
					{
							if (OnWindowClose != null)
							{
									OnWindowClose();
							}

							confirmWindow.Close();
					}).AddButton<ExchangeConfirmWindow>(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => 
					{
							// OKでくると次行きます
							isNext = true;
							confirmWindow.Close();
					}).Open();

					// Polls each frame until the window object compares equal to null, which Unity
					// reports once it has been destroyed.
					while (confirmWindow != null)
					{
							yield return null;
					}

					// OK以外は行く必要なし
					if (!isNext)
					{
							yield break;
					}

					// Stops without sending the request when TryCheckChangeDate returns false.
					if (!DalnomexErrorUtility.TryCheckChangeDate())
					{
							yield break;
					}

					// Taken before the request, so CreateNewCardWindow and CreateNewDressWindow
					// can tell which characters are new afterwards.
					_prevCharaInfoList = DalnomexDataManager.GetUser().GetUserCharacters();

					// 通信
					Dalnomex.Api.ExchangeExecuteResponseDto resDto = null;
					List<ExchangeListInfo> itemList = null;
					// The handler reports failure when either response part is null. Otherwise it
					// stores the response and turns every returned entry into an ExchangeListInfo.
					var conn = new ExchangeExecuteConnection(_virtual.exchangeId, _virtual.info.exchangeItemId, _virtual.itemCount, (dto1, dto2) => 
					{
							if (dto1 == null || dto2 == null)
							{
									return false;
							}

							resDto = dto1;
							itemList = new List<ExchangeListInfo>();
							foreach (var item in dto2.list)
							{
									itemList.Add(new ExchangeListInfo(item));
							}

							return true;
					});

					// Yielding the connection waits until the request finishes.
					yield return conn;

					// 通信に失敗すると終わり
					if (!conn.IsSuccess)
					{
							// A failed connection ends the flow here without calling
							// OnWindowClose.
							yield break;
					}

					if (resDto != null && itemList != null)
					{
							// Finds this entry in the refreshed list so the success window shows
							// the remaining stock after the exchange.
							var resultItem = itemList.Find(a => a.exchangeItemId == _virtual.info.exchangeItemId);
							if (resultItem != null)
							{
									dto.UpdateStock(resultItem.stock, resultItem.monthlyStock , resultItem.dailyStock);
							}

							var successWindow = ExchangeSuccessWindow.Create(_parent);
							// dto.possess is the count held before the exchange, so 0 means first
							// acquisition. Closing the success window then opens the new-item
							// popup instead of calling OnWindowClose directly.
							if (_virtual.itemType == ExchangeItemListVirtualCell.ItemType.CARD && dto.possess == 0)
							{
									successWindow.OnCloseAction = () =>
									{
											// 新規ポップアップへ誘導
											CreateNewCardWindow();
									};
							}
							else if (_virtual.itemType == ExchangeItemListVirtualCell.ItemType.DRESS && dto.possess == 0)
							{
									successWindow.OnCloseAction = () =>
									{
											// 新規ポップアップへ誘導
											CreateNewDressWindow();
									};
							}
							else
							{
									successWindow.OnCloseAction = OnWindowClose;
							}

							// ウィンドウ設定
							var isCardLimit = RewardHelper.HasCardReward(dto.reward) && DalnomexDataManager.GetUser().isCardLimit;
							// The card-limit flag applies only when the reward contains a card and
							// the user's card limit flag is set.
							successWindow.SetupWindow(dto, isCardLimit);

							// ボタン設定
							successWindow.AddButton<ExchangeSuccessWindow>(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
							{
									// The owner receives the whole refreshed list when the close
									// button is pressed.
									if (OnExchangeSuccess != null)
									{
											OnExchangeSuccess(itemList);
									}

									successWindow.Close();
							});

							successWindow.Open();
					}
					else
					{
							// エラー処理とか
							CreateErrorWindow(Localize.Get("exchange.not_found_data"));
					}
			}

			// 新規新規ポップアップ作成
			private void CreateNewCardWindow()
			{
					// The card was just obtained, so its character is read without a null check.
					var card = DalnomexDataManager.GetMaster().GetCardInfo(_virtual.GetItemId());
					var userChara = DalnomexDataManager.GetUser().GetUserCharacter(card.characterId);

					var newDresslist = new List<NewDressInfo>();
					var newCharaList = new List<string>();

					// 新規キャラチェック
					var existChara = true;
					// existChara stays true only when the character id is absent from the
					// snapshot, and the character is then listed as new.
					foreach (var chara in _prevCharaInfoList)
					{
							if (chara.characterId == userChara.characterId)
							{
									existChara = false;
									break;
							}
					}
					if (existChara)
					{
							newCharaList.Add(userChara.characterId);
					}

					// 新規ドレスチェック
					if (userChara.hasNewStory || userChara.hasNewDress)
					{
							// Every dress of the card is listed as new, tagged with the card's
							// story id or an empty string when there is no story.
							var storyInfo = DalnomexDataManager.GetMaster().GetCardStoryInfo(card);
							string storyId = (storyInfo == null) ? string.Empty : storyInfo.cardStoryId;

							foreach (var dressId in card.dresses.GetDressIdList())
							{
									newDresslist.Add(new NewDressInfo(dressId, storyId));
							}
					}

					// The popup appears only if something is new, and it receives OnWindowClose to
					// call when it closes.
					if (newDresslist.Count > 0 || newCharaList.Count > 0)
					{
							_newItemPopup.OpenWindow(_parent, newCharaList, newDresslist, OnWindowClose);
					}
			}

			// 新規新規ポップアップ作成
			private void CreateNewDressWindow()
			{
					var dress = DalnomexDataManager.GetMaster().GetDressInfo(_virtual.GetItemId());
					var userChara = DalnomexDataManager.GetUser().GetUserCharacter(dress.characterId);

					var newDresslist = new List<NewDressInfo>();
					var newCharaList = new List<string>();

					// 新規キャラチェック
					if (userChara != null)
					{
							// A null user character skips the new-character check but still lists
							// the dress as new below.
							var existChara = true;
							foreach (var chara in _prevCharaInfoList)
							{
									if (chara.characterId == userChara.characterId)
									{
											existChara = false;
											break;
									}
							}
							if (existChara)
							{
									newCharaList.Add(dress.characterId);
							}
					}

					// 新規ドレスチェック
					if (userChara == null || userChara.hasNewStory || userChara.hasNewDress)
					{
							// Dress entries here carry no story id.
							newDresslist.Add(new NewDressInfo(dress.dressId, null));
					}

					// Without anything new, no popup opens.
					if (newDresslist.Count > 0 || newCharaList.Count > 0)
					{
							// ウィンドウ出す
							_newItemPopup.OpenWindow(_parent, newCharaList, newDresslist, OnWindowClose);
					}
			}

			// エラーウィンドウ作成
			private void CreateErrorWindow(string message)
			{
					// Every error uses the same title key; only the message text differs.
					var errWindow = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
					errWindow.OnCloseAction = OnWindowClose;
					errWindow.SetTitle<DalnomexCommonWindowBase>(Localize.Get("exchange.not_found_data"))
							.SetMessage<DalnomexCommonWindowBase>(message)
							.Open();
			}
	}
}
