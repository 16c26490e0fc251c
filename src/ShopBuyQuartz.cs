/*
 * Drives the quartz shop from product fetch through purchase confirmation. OpenWindow clears the
 * product list and starts a coroutine that fetches billing data, builds ShopProduct_Item entries
 * and a ShopProductsInfo, then opens BuyQuartzWindow with one cell per product. A buy button opens
 * an IAP or quartz confirmation dialog. Confirming snapshots the user's total quartz, starts the
 * platform purchase and, on success, polls the server until the total changes. Exits reach
 * _CloseAllWindow, which reports _resultState to OnCloseWindow while the list window is still
 * open. Several fields are static, so all instances share their values.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;
using Network;
using Dalnomex.Api;

public class ShopBuyQuartz : TalsaRa.MonoBehaviourExtend
{
    #region public valiable
    const int AGE_LIMIT = 18;
	public BuyIAPConfirmWindow _buyIAPConfirmPopup = null;

    /// <summary>
    /// Receives CANCEL unless an error or success path changed _resultState first.
    /// </summary>
    public Action<ResultState> OnCloseWindow { get; set; }
    #endregion

    #region local valiable
    public enum ResultState
    {
        ERROR, CANCEL, SUCCESS,
        /// <summary>画面遷移した(呼び出し元は何もしない)</summary>
        CHANGE_SCENE
        
    }

    /// <summary>
    /// Filled by GetQuartzList and read by GetProductList. Because it is static, the last fetch is
    /// shared across instances.
    /// </summary>
    public static BillingListInfo _billingInfo = null;
    public static IAPInfo _iapInfo = null;
    public static BillingListInfo.BillingInfo minIAP = default(BillingListInfo.BillingInfo);
    public static string _textureIAP = null;
    public static TimeSpan _minTime = default(TimeSpan);
    public static bool _isHaveIAP = false;
    public static int _textureId = 0;
    
    string buyPrice;
    string amount;
    /// <summary>
    /// Total quartz recorded just before a purchase starts. UpdateUserQuartz compares the refreshed
    /// total against it to detect that the purchase was applied.
    /// </summary>
    public static int quartzAll =0;
    /// <summary>
    /// Number of unchanged polls so far; polling gives up at 15.
    /// </summary>
    int update_count=0;
    BuyQuartzWindow _buyQuartzPopup = null;
    public BuyQuartzConfirmWindow _buyQuartzConfirmPopup = null;
    InputBirthdayWindow _inputBirthdayPopup = null;

    GameObject _parent = null;
    IShopProductsInfo _shopProducts = null;
    ResultState _resultState = ResultState.CANCEL;

    string rsaKey = "YOUR_RSA_PUBLIC_KEY";
    #endregion

    public List<ShopProduct_Item> products = new List<ShopProduct_Item>();


    public void OpenWindow( GameObject parent ) 
	{
		_parent = parent;
		// Resetting here makes a plain close of the list report CANCEL.
		_resultState = ResultState.CANCEL;

        // GetProductList only appends, so without clearing, a reopened shop would list every
        // product twice.
        products.Clear();

        StartCoroutine(_OpenPurchaseWindow());
    }

    IEnumerator _OpenPurchaseWindow()
    {
        // オープンベータ版は無効
        if (GameDefine.isCBT)
        {
            _OpenBetaPopup();
            yield break;
        }

        bool isSuccess = false;

        // Waits for the whole fetch. The callback copies the built product info only when it
        // reports success.
        yield return StartCoroutine(GetProductList(success =>
            {
				isSuccess = success;

                if (isSuccess)
                {
                    _shopProducts = _ShopProductsInfo;
                }
            }));

        if (!isSuccess)
        {
            _resultState = ResultState.ERROR;
            _CloseAllWindow();
            yield break;
        }

        _buyQuartzPopup = BuyQuartzWindow.Create(_parent);
        _buyQuartzPopup.OnCloseAction = _CloseAllWindow;

        foreach (var pInfo in products)
        {
            _buyQuartzPopup.AddQuartzCell(pInfo, OnButtonBuy, null, 0);
        }
        
        // This runs alongside the coroutine and is not awaited, so the IAP text button may be
        // hidden after the window opens.
        StartCoroutine(GalletecManager.Instance.GetAPPReviewStat((success) =>
        {
            if (success)
            {
                _buyQuartzPopup.CloseIAPTextButton();
            }
        }));
        
        // yield return 0 waits one frame, giving an inactive window a frame before its scroll
        // position is reset.
        if (!_buyQuartzPopup.GetActive())
        {
			yield return 0;
        }

        _buyQuartzPopup.ResetPosition();
        _buyQuartzPopup.Open();
    }
    
    string[] GetBonusProductIds()
    {
        string source = GameDefine.SHOP_BONUS_PRODUCT_ID_LIST;

        // A null or empty setting gives null rather than an empty array. Otherwise "a,b" yields
        // two ids, with no trimming of spaces.
        if (string.IsNullOrEmpty(source))
        {
            return null;
        }
        
        return source.Split(',');
    }

    /// <summary>
    /// Signature matches InputBirthdayWindow.OnCloseWindow. Failure closes everything, and success
    /// shows the list window again.
    /// </summary>
    void _OnInputBirthdayFinished(bool isSuccess)
    {
        _inputBirthdayPopup = null;

        if (!isSuccess)
        {
            _CloseAllWindow();
            return;
        }

        _buyQuartzPopup.Open();
    }

    //--------------------------------------------------
    // 確認ポップアップ
    public void OnButtonBuy(string productId, string chargeBonusId, int bonus)
    {
        // buyPrice and amount are kept for the purchase event log that _OpenResultWindow writes.
        var product = _shopProducts.GetProduct(productId);
        buyPrice = product.productPrice.ToString();
        amount = (product.paidAmount + product.earnedAmount).ToString();
        string number = productId.Replace(".","_");

        _textureIAP = productId.Replace(".", "_");
        // An id containing "iap" gets the IAP confirmation with its texture id, dots turned into
        // underscores so "a.iap.1" becomes "a_iap_1". Other ids get the quartz confirmation with
        // amount and bonus.
        if (product.productId.IndexOf("iap") != -1)
        {
			_buyIAPConfirmPopup = BuyIAPConfirmWindow.Create(_parent);
			_buyIAPConfirmPopup
				.SetPrice(product.productPrice)
				.SetNumber(_textureIAP)
				.AddButton(
					DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL,
					OnConfirmCancel)
				.AddButton(
					DalnomexCommonWindowBase.ButtonType.DOUBLE_OK,
					() => { OnConfirmBuy(productId, chargeBonusId); })
				.Open();
        }
        else
        {
            _buyQuartzConfirmPopup = BuyQuartzConfirmWindow.Create(_parent);
            _buyQuartzConfirmPopup
                .SetPrice(product.productPrice)
                .SetAmount(product.paidAmount, bonus)
                .AddButton(
                    DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL,
                    OnConfirmCancel)
                .AddButton(
                    DalnomexCommonWindowBase.ButtonType.DOUBLE_OK,
                    () => { OnConfirmBuy(productId, chargeBonusId); })
                .Open();
        }
    }

    public void OnConfirmBuy(string productId, string chargeBonusId)
    {
        // Disabling the OK buttons stops a second tap from starting a second purchase.
        if (_buyQuartzConfirmPopup != null)
        {
            _buyQuartzConfirmPopup.ButtonEnabled = false;
        }
        if (_buyIAPConfirmPopup != null)
        {
            _buyIAPConfirmPopup.ButtonEnabled = false;
        }

        StartCoroutine(_ConnectQuartzBuy(productId, chargeBonusId));
    }

    public void OnConfirmCancel()
    {
        // Both fields are nulled so later calls to OnConfirmBuy and _CloseAllWindow no longer
        // touch the closed dialogs.
        if (_buyIAPConfirmPopup != null )
        {
            _buyIAPConfirmPopup.Close();
            _buyIAPConfirmPopup = null;
        }
        if (_buyQuartzConfirmPopup != null)
        {
            _buyQuartzConfirmPopup.Close();
            _buyQuartzConfirmPopup = null;
        }
    }

    //--------------------------------------------------
    // 通信

    public IShopProductsInfo _ShopProductsInfo { get; private set; }

    public IEnumerator GetProductList(Action<bool> Onfinished)
    {
        yield return StartCoroutine(GetQuartzList());

        // id numbers type 2 products from 0 in list order. ProductArray collects the id of every
        // entry, whatever its type.
        int id = 0;
        int Count = 0;
        
        int ProductAmount = _billingInfo.BillingListInfoList.Count;
        string[] ProductArray = new string[ProductAmount];

        foreach (var data in _billingInfo.BillingListInfoList)
        {
            if (data.type == 2)
            {
                products.Add(ShopItem_Setting(data, id));
                id++;
            }
            ProductArray[Count] = data.product_id;
            Count++;
        }
        
        // Every listed product id is passed to the platform's IAP initialisation before the list
        // is shown.
        GalleTec.API.iOSIAPInit(ProductArray, null);

        // Type 2 products come first and type 1 products after them, each keeping its order from
        // the billing list.
        foreach (var data in _billingInfo.BillingListInfoList)
        {
            if (data.type == 1)
            {
                products.Add(ShopItem_Setting(data, 0));
            }
            
        }

        ShopProductsDto itemList = new ShopProductsDto();
        itemList.products = new List<ShopProductDto>();
        foreach (ShopProduct_Item product in products)
        {
            ShopProductDto item = new ShopProductDto();
            item.product_id = product.product_id;
            item.product_price = product.product_price;
            item.type = product.type;
            // The bonus is folded into the paid amount, so quantity 100 with bonus 20 becomes 120.
            item.paid_amount = product.paid_amount + product.additionalAmount;
            item.earned_amount = product.earned_amount;
            item.price_string = product.price_string;
            item.title = product.title;
            item.description = product.description;
            item.end_time = product.end_time;
            item.buy_limit = product.buy_limit;
            item.number = product.number;
            itemList.products.Add(item);
        }

        _ShopProductsInfo = new ShopProductsInfo(itemList);
        // Invokes the callback with true once, one frame after the info is built.
        yield return null;
        Onfinished.Invoke(true);
        
    }

    public ShopProduct_Item ShopItem_Setting(BillingListInfo.BillingInfo data,int count)
    {
        
        ShopProduct_Item spi = new ShopProduct_Item();
        spi.product_id = data.product_id;
        spi.type = data.type;
        spi.product_price = data.item_price;
        spi.paid_amount = data.quantity;
		spi.additionalAmount = data.bonus;
        spi.earned_amount = 0;
        spi.title = data.item_name;
        spi.price_string = "NT$:";
        spi.description = data.description;
        TimeSpan time = GetLimitTime(data);

        // A remaining span of 1 day 2 hours 30 minutes renders as "1天2小時30分". A past end time
        // gives negative parts.
        spi.end_time = time.Days.ToString()
            + "天"
            + time.Hours.ToString() 
            + "小時"
            + time.Minutes.ToString() 
            + "分";
        spi.buy_limit = data.buy_limit;
        // Only entries with count below 9 whose id contains "iap" get a set_id and a number from 1
        // to 9. Type 1 products pass count 0, so they also qualify when their id contains "iap".
        if (count < 9  && data.product_id.IndexOf("iap")!=-1)
        {
            spi.set_id = data.product_id.Replace(".", "_");
            spi.number = count + 1;
        }
        return spi;
    }

    IEnumerator GetQuartzList()
    {
        yield return (new BillingListConnection((IAPInfoDataResponseDto dto, BillingListResponseDto dto2) =>
        {
            // Fails only when both responses are null. If just one is null, its info object is
            // still built from null.
            if (dto == null && dto2 == null)
            {
                Debug.Log("Get billing list faild.");
                return false;
            }
            _iapInfo = new IAPInfo(dto);
            _billingInfo = new BillingListInfo(dto2);
            return true;
        }));
    }

    TimeSpan GetLimitTime(BillingListInfo.BillingInfo data)
    {
        DateTime nowTime = System.DateTime.UtcNow;
        DateTime limitTime = new DateTime(1970, 1, 1,0,0,0,DateTimeKind.Utc);
        // end_time is milliseconds since the Unix epoch, and integer division drops the last three
        // digits, so "1500" gives 1 second. UInt64.Parse throws on null or non-numeric text.
        limitTime = limitTime.AddSeconds((double)(UInt64.Parse(data.end_time) / 1000));

        return (limitTime.Subtract(nowTime));
    }

    
    IEnumerator _ConnectQuartzBuy(
        string productId,
        string chargeBonusId
    ) {
        // The snapshot must be taken before Purchase so that polling can tell the new total from
        // the old one.
        quartzAll = DalnomexDataManager.GetUser().quartzInfo.all;
        // The result arrives later through _PurchaseCheck, not through this coroutine.
        GalleTec.API.Purchase(productId, String.Empty, String.Empty, GalleTec.API.GetUserInfo().uid, rsaKey, new GalleTec.API.OnCallback(_PurchaseCheck));

        yield return new WaitForFixedUpdate();
    }
    
    //--------------------------------------------------
    // 表示ウィンドウの切り替え

    void _OpenResultWindow()
    {
        _resultState = ResultState.SUCCESS;

        var window = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
        window.OnCloseAction = _CloseAllWindow;
        window
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetTitle(Localize.Get("shop.buy_quartz_complete.title"))
            .SetMessage(Localize.Get("shop.buy_quartz_complete.message"))
            .Open();

        // Logs the amount and price captured in OnButtonBuy.
        GalleTec.API.EventLog("STORE_COIN", new string[] { "1", amount, "TWD", buyPrice });
    }

    void _OpenErrorPopup(string message)
    {
        _resultState = ResultState.ERROR;

        var window = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
        window.OnCloseAction = _CloseAllWindow;
        window
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetTitle(Localize.Get("error_connect.title"))
            .SetMessage(message)
            .Open();
    }

    void _OpenErrorPopupReturnTitle(string message)
    {
        _resultState = ResultState.ERROR;

        var window = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
        // Closing this popup first shuts every shop window, then returns to the title scene.
        window.OnCloseAction = () =>
        {
            _CloseAllWindow();
            DalnomexErrorUtility.ReturnToTitleScene();
        };
        window
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetTitle(Localize.Get("error_connect.title"))
            .SetMessage(message)
            .Open();
    }

    void _OpenBetaPopup()
    {
        var window = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
        window.OnCloseAction = _CloseAllWindow;
        window
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
            .SetTitle(Localize.Get("openbeta.limit_function.title"))
            .SetMessage(Localize.Get("openbeta.limit_function.message"))
            .Open();
    }

    void _CloseAllWindow()
    {
        // The poll counter is reset here only once it has reached the limit.
        if (update_count >= 15) update_count = 0;
		if (_buyIAPConfirmPopup != null )
		{
			_buyIAPConfirmPopup.Close();
			_buyIAPConfirmPopup = null;
		}
        if (_buyQuartzPopup != null)
        {
            // The listener is called only while the list window exists, and that field is then
            // nulled, so repeated calls report once.
            if (OnCloseWindow != null) OnCloseWindow(_resultState);

            _buyQuartzPopup.Close();
            _buyQuartzPopup = null;
        }
        if (_buyQuartzConfirmPopup != null)
        {
            _buyQuartzConfirmPopup.Close();
            _buyQuartzConfirmPopup = null;
        }
    }

    IEnumerator _NoErrorHandle(DalnomexConnectionError error, MonoBehaviour executer)
    {
        // Yields one frame and does nothing with the error.
        yield return null;
    }

    public void _PurchaseCheck(bool _isSuccess, System.Object _userData)
    {
        GalleTec.API.PurchaseInfo purchaseInfo = GalleTec.API.GetPurchaseInfo();
        if (_isSuccess)
        {
            StartCoroutine(UpdateUserQuartz(_isSuccess));
        }
        else
        {
            // _OpenErrorPopup sets ERROR first, so the immediate _CloseAllWindow reports ERROR.
            // The popup's own close action later finds every field null and does nothing more.
            _OpenErrorPopup(purchaseInfo.error);
            _CloseAllWindow();
        }
    }
    IEnumerator UpdateUserQuartz(bool _isSuccess)
    {
        if (update_count < 15)
        {

            // Each poll waits a second, then refreshes quartz from the server. With a snapshot of
            // 100, a refreshed 100 counts as unchanged and starts another poll, while 130 opens
            // the result window.
            yield return new WaitForSeconds(1);
            var connection = new UserQuartsUpdateConnection(
               (UserQuartzResponseDto dto) =>
               {
                   if (dto == null) return false;
                DalnomexDataManager.Instance.UpdateUserQuartz(dto);
                   return true;
               },
               0);
            yield return connection;
            if (quartzAll == DalnomexDataManager.GetUser().quartzInfo.all)
            {
                update_count++;
                // Each retry is a fresh coroutine rather than a loop, and they share the counter.
                StartCoroutine(UpdateUserQuartz(_isSuccess));
            }
            else
            {
                _OpenResultWindow();
            }
        }
        else
        {
            // After 15 unchanged polls, the purchase ends in an error popup with a fixed message
            // string.
            _OpenErrorPopup("連線失敗，請重新連線");
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Closes only the confirmation dialogs, leaving the list window and OnCloseWindow untouched.
    /// </summary>
    private void _CloseSingleWindow()
    {
        if (_buyQuartzConfirmPopup != null)
        {
            _buyQuartzConfirmPopup.Close();
            _buyQuartzConfirmPopup = null;
        }
        if (_buyIAPConfirmPopup != null)
        {
            _buyIAPConfirmPopup.Close();
            _buyIAPConfirmPopup = null;
        }

    }
}

/// <summary>
/// Plain data holder that ShopItem_Setting fills and GetProductList copies field by field into
/// ShopProductDto.
/// </summary>
public class ShopProduct_Item
{
    public string product_id { get; set; }
    public int type { get; set; }
    public int product_price { get; set; }
    public int paid_amount { get; set; }
	public int additionalAmount { get; set; }
    public int earned_amount { get; set; }
    public string title { get; set; }
    public string price_string { get; set; }
    public string description { get; set; }
    public string end_time { get; set; }
    public string buy_limit { get; set; }
    public string set_id { get; set; }
    public int number { get; set; }
}
