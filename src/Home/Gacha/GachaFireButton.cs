/***
 * GachaFireButton
 *
 * 概要：ガチャ毎ページ下部の引くボタン
*/
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace Home.Gacha
{
  public class GachaFireButton : DalnomexButtonBase
  {
    private const string ORANGE_BUTTON_SPRITE = "btn_gacha_r";
    private const string YELLOW_BUTTON_SPRITE = "btn_gacha_o";

    //--------------------------------------
    //Component
    //--------------------------------------
    [SerializeField]
    protected UISprite _baseSprite = null;

    [SerializeField]
    private UILabel _title = null;

    [SerializeField]
    private TextureAssetLoader _itemImageLoader = null;

    [SerializeField]
    private UILabel _itemCount = null;
    [SerializeField]
    private UILabel _paidText = null;



    [SerializeField]
    private UISprite _messageBox = null;

    [SerializeField]
    private UILabel _messageText = null;

    [SerializeField]
    private UISprite _messageBox2 = null;

    [SerializeField]
    private UILabel _messageText2 = null;

    /// <summary>
    /// Widgets dimmed to 0.3 alpha by _SetButtonAlpha whenever the button cannot be drawn.
    /// </summary>
    [SerializeField]
    private List<UIWidget> ChangeAlphaWidgets = new List<UIWidget>();

    /// <summary>
    /// Set only by the slot overload of SetGachaButtonInfo. GachaId, GachaSeriesId, Price and
    /// ErrCode read it directly, so they need that overload to have run first.
    /// </summary>
    private Network.UserGachaSlotInfo _slotStatus = null;

    /// <summary>
    /// Used by DrawCount only when no slot status has been set, which is the box-gacha case.
    /// </summary>
    private int _drawCount = 0;

    /// <summary>
    /// Reflects the data: cleared when an error code disables the button or when _SetErrorMessage
    /// runs.
    /// </summary>
    private bool _isActive = false;

    /// <summary>
    /// Reflects visibility: set by HideGachaButton and cleared by ShowGachaButton, independent of
    /// _isActive.
    /// </summary>
    private bool _isLocked = false;

    //--------------------------------------
    //Propaty
    //--------------------------------------
    public System.Action<GachaFireButton> ClickAction { get; set;}

    private bool isDrawable
		{
			get
			{
				return _isActive && !_isLocked;
			}
		}

    public Network.UserGachaSlotInfo GachaSlotStatus
    {
      get
      {
        return _slotStatus;
      }
    }

    public string GachaId
    {
      get
      {
        return _slotStatus.gachaId;
      }
    }

    public string GachaSeriesId
    {
      get
      {
        return _slotStatus.gachaSeriesId;
      }
    }

    public int DrawCount
    {
      get
      {
        if (_slotStatus != null)
          return _slotStatus.drawCount;
        else
          return _drawCount;
      }
    }

    public int Price
    {
      get
      {
        return _slotStatus.price;
      }
    }

    public GameEnum.GachaErrCode ErrCode
    {
      get
      {
        return _slotStatus.errCode;
      }
    }

    private float itemCountStartx;

    //--------------------------------------
    //function
    //--------------------------------------
    protected override void OnAwake()
    {
      base.OnAwake();
      // Records the label's designed x position so that _SetButtonRequireItem shifts from this
      // fixed origin and the offset does not build up over repeated setups.
      itemCountStartx = _itemCount.transform.localPosition.x;
    }

    public void SetGachaButtonInfo(Network.UserGachaSlotInfo slotStatus, bool needShortNoti = false)
    {
      _slotStatus  = slotStatus;

      onClick = _ClickGachaButton;
      // Each setup first restores the active, fully opaque state, so a reused button does not keep
      // a disabled state from earlier data.
      _isActive = true;
      _SetButtonAlpha(true);

      var gachaSlotInfo = DalnomexDataManager.GetMaster().GetGachaSlotInfo(slotStatus.gachaId);

      if (_baseSprite != null)
      {
        // The ORANGE label colour picks ORANGE_BUTTON_SPRITE; any other colour picks
        // YELLOW_BUTTON_SPRITE.
        if(gachaSlotInfo.labelColor == GameEnum.GachaLabelColor.ORANGE)
        {
          _baseSprite.spriteName = ORANGE_BUTTON_SPRITE;
        }
        else
        {
          _baseSprite.spriteName = YELLOW_BUTTON_SPRITE;
        }
      }

      var gachaInfo = DalnomexDataManager.GetMaster().GetGachaSeriesInfo(slotStatus.gachaSeriesId);
      var slotInfo = DalnomexDataManager.GetMaster().GetGachaSlotInfo(slotStatus.gachaId);

        // The slot name acts as a format string, so a {0} in it is replaced by the draw count.
        _title.text = string.Format(slotInfo.name, slotStatus.drawCount);
      _title.MakePixelPerfect();

      _SetButtonRequireItem(slotStatus);

      _messageBox.gameObject.SetActive(false);
			// Any error code shows a warning. Only QUARTZ_INSUFFICIENT leaves the button active
			// and clickable; every other code dims and deactivates it.
			if(slotStatus.errCode != GameEnum.GachaErrCode.NONE) {
				_SetMessage(_GetWarningShortage(gachaInfo.gachaType,slotStatus.errCode));

				//クォーツ不足時以外は、無効化
				if( slotStatus.errCode != GameEnum.GachaErrCode.QUARTZ_INSUFFICIENT ) {
					_SetButtonAlpha(false);
					_isActive = false;
				}
			} else {
	      // Each slot text containing {0} gets the remaining draw count filled in, so "{0} left"
	      // with 3 remaining becomes "3 left". Only the first two texts can be shown.
	      if(slotInfo.texts.Count > 0)
	      {
					List<string> result = new List<string>();
					foreach(var q in slotInfo.texts) {
						result.Add(q.Contains("{0}") ? string.Format(q, slotStatus.drawRemainCount) : q);
					}
	      	_SetMessage(result);

	      }
	      else
	      {
	        _messageBox.gameObject.SetActive(false);
	        if ( _messageBox2 != null )
	          _messageBox2.gameObject.SetActive(false);
	      }
			}

      // The collider is on only when the data allows drawing and the button is not hidden.
      enabledCollider = isDrawable;
    }

    public void SetGachaButtonInfo(Network.UserBoxgachaInfo gacha, int drawCount = 0)
    {
      _drawCount = drawCount;
      onClick = _ClickGachaButton;
      _isActive = true;
      _SetButtonAlpha(true);


      _title.text = Localize.Get("gacha_box.fireButton.label", drawCount);
      _title.MakePixelPerfect();
      _itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(gacha.exchangeMaterialId));
      // Cost is the per-draw quantity times the draw count; for example, 5 per draw times 10 draws
      // shows 50.
      _itemCount.text = (gacha.exchangeQuantity * drawCount).ToString();

      // An empty box and an over-limit draw both go through _SetErrorMessage, which always
      // deactivates the button. An over-limit count still within possibleDrawCount is disabled
      // with no message. Past that limit, the message names the material.
      if(gacha.isEmpty)
      {
        _SetErrorMessage(Localize.Get("gacha_box.fireButton.empty"));
      }
      else if(drawCount > gacha.maxDrawCount)
      {
        if(drawCount <= gacha.possibleDrawCount)
          _SetErrorMessage(string.Empty);
        else
          _SetErrorMessage(Localize.Get("gacha_box.fireButton.error", gacha.exchangeMaterialName));
      }
      else if(gacha.canSkip)
      {
        _SetMessage(Localize.Get("gacha_box.fireButton.skip"));
      }
      else
      {
        _messageBox.gameObject.SetActive(false);
        if ( _messageBox2 != null )
          _messageBox2.gameObject.SetActive(false);
      }
      enabledCollider = isDrawable;
    }

    public virtual void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

    public void HideGachaButton()
    {
      _isLocked = true;
      enabledCollider = false;
      // widget comes from the base button class; alpha 0 hides the whole button while it keeps its
      // layout.
      widget.alpha = 0;
    }

    public void ShowGachaButton()
    {
      _isLocked = false;
      // The collider comes back only if the data still allows drawing.
      enabledCollider = isDrawable;
      widget.alpha = 1;
    }

    //タッチ入力を送る
    private void _ClickGachaButton()
    {
      if(ClickAction != null)
        ClickAction(this);
    }

    /// <summary>
    /// メッセージを表示する
    /// </summary>
		/// <param name="msgs"></param>
    private void _SetMessage(List<string> msgs)
    {
			// Callers always pass at least one entry. Extra entries after the second are ignored.
			if( msgs.Count > 1 ) {
				_SetMessage( msgs[0], msgs[1] );
			} else {
				_SetMessage( msgs[0] );
			}
    }

    /// <summary>
    /// メッセージを表示する
    /// </summary>
		/// <param name="msg"></param>
    private void _SetMessage(string msg, string msg2 = null)
    {
      _messageBox.gameObject.SetActive(true);
      _messageText.text = msg ?? string.Empty;
      _messageText.MakePixelPerfect();
      // The box is sized to the text plus 16 pixels after MakePixelPerfect has measured the label;
      // for example, a 120-pixel text gives a 136-pixel box.
      _messageBox.width = _messageText.width + 16;
      _messageBox.MakePixelPerfect();

      if ( _messageBox2 != null )
      {
        if (msg2 != null)
        {
          _messageBox2.gameObject.SetActive(true);
          // The anchors are reset and re-evaluated before the second box is resized, since it has
          // just been activated.
          _messageBox2.ResetAnchors();
          _messageBox2.UpdateAnchors();
          _messageText2.text = msg2 ?? string.Empty;
          _messageText2.MakePixelPerfect();
          _messageBox2.width = _messageText2.width + 16;
          _messageBox2.MakePixelPerfect();
        }
        else
        {
          _messageBox2.gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// メッセージを表示する
    /// </summary>
		/// <param name="msg"></param>
    private void _SetErrorMessage(string msg)
    {
      // A null or empty message hides the box, but the button is still dimmed and deactivated
      // either way.
      if(string.IsNullOrEmpty(msg))
        _messageBox.gameObject.SetActive(false);
      else
        _SetMessage(msg);
			_SetButtonAlpha(false);
			_isActive = false;
    }

    /// <summary>
    /// ガチャボタンのカードの不透明度を変更
    /// </summary>
    /// <param name="is_drawable"></param>
    private void _SetButtonAlpha(bool is_drawable)
    {
      var val = 1.0f;

      if (!is_drawable)
        val = 0.3f;

      foreach (var widget in ChangeAlphaWidgets)
      {
        widget.alpha = val;
      }
    }

    /// <summary>
    /// ガチャボタンのアイテムを変更
    /// </summary>
    /// <param name="sInfo"></param>
    private void _SetButtonRequireItem(Network.UserGachaSlotInfo sInfo)
    {
      if (_paidText != null)
      {
        if (sInfo.consumptions.paid_quartz != null)
        {
          _paidText.gameObject.SetActive(true);
          // With a paid price the count moves right by half the paid label's width; for example, a
          // start x of 40 and a 60-pixel label put it at 70.
          _itemCount.transform.localPosition = new Vector3(itemCountStartx+_paidText.width/2, _itemCount.transform.localPosition.y, _itemCount.transform.localPosition.z);
        }
        else
        {
          _paidText.gameObject.SetActive(false);
          _itemCount.transform.localPosition = new Vector3(itemCountStartx, _itemCount.transform.localPosition.y, _itemCount.transform.localPosition.z);
        }
      }

      var gachaInfo = DalnomexDataManager.GetMaster().GetGachaSeriesInfo(sInfo.gachaSeriesId);
      // Ticket and arena gachas show the first consumption item's icon, so they need at least one
      // item entry. Every other type shows the quartz icon.
      switch (gachaInfo.gachaType)
      {
        case GameEnum.GachaType.TICKET:
          _itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(sInfo.consumptions.item[0].item_id));
          _itemCount.text = ""+sInfo.price;
          break;
        case GameEnum.GachaType.ARENA:
          _itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(sInfo.consumptions.item[0].item_id));
          _itemCount.text = ""+sInfo.price;
          break;

        default:
          _itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetQuartzIcon());
          _itemCount.text = sInfo.price.ToString();
          break;
      }
    }

    /// <summary>
    /// Maps an error code to its localized warning. Item shortage depends on the gacha type, and
    /// codes not listed give an empty string.
    /// </summary>
    private string _GetWarningShortage( GameEnum.GachaType type, GameEnum.GachaErrCode code ) {
			switch(code ) {
			case GameEnum.GachaErrCode.QUARTZ_INSUFFICIENT:
				return Localize.Get("gacha_top.quartz_shortage.noti");
			case GameEnum.GachaErrCode.ITEM_INSUFFICIENT:

				if( type == GameEnum.GachaType.ARENA ) 
					return Localize.Get("gacha_arena.medal_shortage.noti");
				else
					return Localize.Get("gacha_top.ticket_shortage.noti");
			case GameEnum.GachaErrCode.ALREADY_DREW:
				return Localize.Get("gacha_top.already_draw.noti");
			default:
				return string.Empty;
			}
    }
  }
}
