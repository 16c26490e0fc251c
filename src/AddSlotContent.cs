/*
 * Fills and switches the body of the slot-expansion popup. The window writes the before and after
 * slot counts, the quartz counts and the price through write-only properties, and then
 * SetupContentView picks which labels are visible. Each Before setter writes two labels, the
 * before label and the current label, so the value is right whichever one SetupContentView leaves
 * shown. At or above the slot limit only the current labels show, the arrows hide and the confirm
 * text becomes an error message; below it the before/after pairs and the arrows show.
 * SetBuyQuartzMessage and SetCompleteView overwrite texts later, so they take effect only when
 * called after SetupContentView.
 */
using UnityEngine;
using TalsaRa;
using Dalnomex.Api;

/// <summary>
/// ポップアップ コンテンツクラス
/// </summary>
public class AddSlotContent : MonoBehaviourExtend
{
	#region SERIALIZE PARAMETERS

	[SerializeField] private UILabel _labelSlotBefore;
	[SerializeField] private UILabel _labelSlotAfter;
	[SerializeField] private UILabel _labelSlotCurrent;

	[SerializeField] private UILabel _labelQuartzBefore;
	[SerializeField] private UILabel _labelQuartzAfter;
	[SerializeField] private UILabel _labelQuartzCurrent;

	[SerializeField] private UILabel _labelNoti;

	[SerializeField] private UILabel _labelConfirm;

	[SerializeField] private UISprite[] _arrows;
	#endregion This region is for serialize parameter

	#region PUBLIC PARAMETERS

	/// <summary>
	/// 拡張前スロット数
	/// </summary>
	/// <value>拡張前スロット数</value>
	public string SlotBefore
	{
		// Also writes the current label, which is the only slot label left visible when the slot
		// count is at the limit.
		set
		{
			if (_labelSlotBefore != null) { _labelSlotBefore.text = value; }
			if (_labelSlotCurrent != null) { _labelSlotCurrent.text = value; }
		}
	}

	/// <summary>
	/// 拡張後スロット数
	/// </summary>
	/// <value>拡張後スロット数</value>
	public string SlotAfter
	{
		set
		{
			if (_labelSlotAfter != null) { _labelSlotAfter.text = value; }
		}
	}

	/// <summary>
	/// /拡張前クォーツ数
	/// </summary>
	/// <value>拡張前クォーツ数</value>
	public string QuartzBefore
	{
		// Like SlotBefore, fills both the before label and the current label so the at-limit
		// layout still shows the quartz balance.
		set
		{
			if (_labelQuartzBefore != null) { _labelQuartzBefore.text = value; }
			if (_labelQuartzCurrent != null) { _labelQuartzCurrent.text = value; }
		}
	}

	/// <summary>
	/// 拡張後クォーツ数
	/// </summary>
	/// <value>拡張後クォーツ数</value>
	public string QuartzAfter
	{
		set
		{
			if (_labelQuartzAfter != null) { _labelQuartzAfter.text = value; }
		}
	}

	/// <summary>
	/// 消費クォーツ数
	/// </summary>
	/// <value>消費クォーツ数</value>
	public int PriceMessage
	{
		set
		{
			// The price is passed as an argument to the localized message, so where the number
			// appears is decided by the message text, not here.
			if (_labelNoti != null) { _labelNoti.text = Localize.Get("shop.add_slot.message1", value); }
		}
	}

	#endregion This region is for public parameter

	#region PUBLIC METHODS

	/// <summary>
	/// ShopAddSlotContentプレファブの生成
	/// </summary>
	/// <returns>ShopAddSlotContentプレファブのインスタンス</returns>
	/// <param name="parent">親オブジェクト</param>
	public static AddSlotContent Create(GameObject parent)
	{
		const string PREFAB_PATH = "Prefabs/Window/AddSlot/AddSlotContent";
		// Loads the prefab from Resources and instantiates a copy, which is then reparented under
		// parent with its local transform kept and moved to the parent's layer.
		var go = Instantiate(Resources.Load<AddSlotContent>(PREFAB_PATH));
		go.MoveParentWithLocalTransform(parent);
		go.SetLayer(parent.layer);
		return go;
	}

	/// <summary>
	/// クォーツ購入完了時の処理
	/// </summary>
	public void SetCompleteView()
	{
		//UI無効化
		var quartzUi = transform.Find("AboutQuartzBox").gameObject;
		var confirmUi = transform.Find("TextConfirm").gameObject;
		// Children are found by name, so the prefab must contain AboutQuartzBox, TextConfirm and
		// TextNoti; if one is missing, Find returns null and the following access throws.
		quartzUi.SetActive(false);
		confirmUi.SetActive(false);

		//拡張完了テキストを表示
		var notiUi = transform.Find("TextNoti").GetComponent<UILabel>();
		// Replaces the price notice that PriceMessage wrote with the completion text.
		notiUi.text = Localize.Get("shop.add_slot_complete.message");		
	}

	/// <summary>
	/// 表示を更新する
	/// </summary>
	/// <param name="userSlot">ユーザースロット数</param>
	public void SetupContentView(int userSlot)
	{
		//スロットが最高値
		if (userSlot >= GameDefine.SHOP_EXPANDSLOT_LIMIT)
		{
			// At the limit there is no after value to show, so only the current-count labels stay
			// visible.
			_labelSlotBefore.gameObject.SetActive(false);
			_labelSlotAfter.gameObject.SetActive(false);
			_labelSlotCurrent.gameObject.SetActive(true);
			
			_labelQuartzBefore.gameObject.SetActive(false);
			_labelQuartzAfter.gameObject.SetActive(false);
			_labelQuartzCurrent.gameObject.SetActive(true);

			_labelConfirm.text = Localize.Get("shop.add_slot.message_error");

			if (_arrows.Length > 0)
			{
				foreach (var arrow in _arrows)
				{
					arrow.gameObject.SetActive(false);
				}
			}

		}
		else
		{
			_labelSlotBefore.gameObject.SetActive(true);
			_labelSlotAfter.gameObject.SetActive(true);
			_labelSlotCurrent.gameObject.SetActive(false);

			_labelQuartzBefore.gameObject.SetActive(true);
			_labelQuartzAfter.gameObject.SetActive(true);
			_labelQuartzCurrent.gameObject.SetActive(false);

			_labelConfirm.text = Localize.Get("shop.add_slot.message2");

			if (_arrows.Length > 0)
			{
				foreach (var arrow in _arrows)
				{
					arrow.gameObject.SetActive(true);
				}
			}
		}

	}

	/// <summary>
	/// クォーツ不足用の文言にする
	/// </summary>
	public void SetBuyQuartzMessage()
	{
		// Overwrites the confirm text chosen by SetupContentView, so it only sticks when called
		// after it, as AddSlotWindow.SetContent does.
		_labelConfirm.text = Localize.Get("gacha_top.quartz_shortage.message");

		//色替え
		DalnomexLabelColor.UpdateLabelColor(_labelConfirm, DalnomexLabelColor.ColorType.NORMAL_GRAY, false);
		// AddSlotWindow calls this only when the quartz left after paying would be negative, so
		// the after-quartz label is recolored along with the message.
		DalnomexLabelColor.UpdateLabelColor(_labelQuartzAfter, DalnomexLabelColor.ColorType.DANGER_PINK1_NUM, false);



	}


	#endregion This region is for public methods
}
