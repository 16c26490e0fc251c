/*
 * Body of the quartz purchase confirm window. Create instantiates the prefab, attaches it under
 * parent and builds a quartz thumbnail, with background and detail window, under _thumbBase. Awake
 * caches the amount and price labels by child name, and the Amount and Price setters ignore writes
 * while those labels are missing. SetBonus replaces the amount text with a base-plus-bonus form
 * and recolors it.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// クォーツ購入確認コンテンツ用スクリプト
/// </summary>
public class BuyQuartzConfirmContent : MonoBehaviourExtend
{
	#region SERIALIZE PARAMETERS
	[SerializeField] private UIWidget _thumbBase;
	#endregion This region is for serialize parameter

	#region PELATE PARAMETERS
	/// <summary>
	/// 個数ラベル
	/// </summary>
	private UILabel _labelAmount;
	/// <summary>
	/// 金額ラベル
	/// </summary>
	private UILabel _labelPrice;
	/// <summary>
	/// クォーツアイテム用サムネイル
	/// </summary>
	DalnomexThumbnailController thumb;
	#endregion This region is for private parameter

	#region PUBLIC PARAMETERS

	/// <summary>
	/// 購入個数
	/// </summary>
	/// <value>数</value>
	public string Amount
	{
		set
		{
			if (_labelAmount != null) { _labelAmount.text = value; }
		}
	}

	/// <summary>
	/// 価格
	/// </summary>
	/// <value>金額</value>
	public string Price
	{
		set
		{
			if (_labelPrice != null) { _labelPrice.text = value; }
		}
	}
	#endregion This region is for public parameter

	#region PUBLIC METHODS
	/// <summary>
	/// クォーツ購入確認ウィンドウContentプレファブの生成
	/// </summary>
	/// <returns>クォーツ購入確認ウィンドウContentプレファブのインスタンス</returns>
	/// <param name="parent">親オブジェクト</param>
	public static BuyQuartzConfirmContent Create(GameObject parent)
	{
		const string PREFAB_PATH = "Prefabs/Window/BuyQuartz/BuyQuartzConfirmContent";
		var go = Instantiate(Resources.Load<BuyQuartzConfirmContent>(PREFAB_PATH));
		go.MoveParentWithLocalTransform(parent);
		go.SetLayer(parent.layer);
		
		// Uses the same size, detail window and depth 3 as the thumbnails in BuyQuartzCell, but
		// also turns on the background.
		go.thumb = DalnomexThumbnailController.Create(go._thumbBase.gameObject,DalnomexThumbnailController.ThumbSize.SIZE_M);
		go.thumb.ActiveBackground(true);
		go.thumb.ActiveDetailWindow(true);
		go.thumb.SetDepth(3);
		go.thumb.UpdateQuartz(null);
		return go;

	}
	#endregion This region is for public methods

	#region PRIVATE METHODS

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		_labelAmount = transform.Find("TextAmount").GetComponent<UILabel>();
		_labelPrice = transform.Find("TextPrice").GetComponent<UILabel>();
	}


	/// <summary>
	/// 個数処理
	/// </summary>
	/// <param name="amount">クォーツ個数</param>
	/// <param name="bonus">ボーナス個数</param>
	public void SetBonus(int amount,int bonus)
	{
		// For example, amount 100 and bonus 20 give "100＋20" with a full-width plus, which is then
		// inserted into the localized quantity format.
		Amount = string.Format(Localize.Get("common_coin.quantity"), amount + "＋" + bonus);

		//色替え
		DalnomexLabelColor.UpdateLabelColor(_labelAmount, DalnomexLabelColor.ColorType.DANGER_PINK1_NUM,true);
	}

	#endregion This region is for private methods
}
