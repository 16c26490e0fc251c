/*
 * One row of the quartz shop list. Create builds a plain quartz row and CreateIAP builds a package
 * row; both reparent the instance, then put a thumbnail under _thumbBase and fill it with quartz
 * or with the package id. Awake caches the amount and price labels, plus the time and limit labels
 * when the prefab has them. The caller then writes the texts, may call SetBonus, and can hide the
 * optional IAP labels and images with CloseIAPTextButton.
 */
using UnityEngine;
using TalsaRa;
using Dalnomex.Api;

/// <summary>
/// クォーツ販売1Cell分のくくり
/// </summary>
public class BuyQuartzCell : MonoBehaviourExtend
{
	#region SERIALIZE PARAMETERS
	[SerializeField] private UIWidget _thumbBase;
	[SerializeField] private GameObject _bonusLabelImg;
	[SerializeField] private UILabel _bonusLabel;
	[SerializeField] private GameObject _textureLimit;
	[SerializeField] private GameObject _textureEndTime;
	#endregion This region is for serialize parameter

	#region PUBLIC PROPERTIES
	private UILabel _textTime;
	private UILabel _textLimit;
	private UILabel _textAmount;
	private UILabel _textPrice;

	/// <summary>
	/// No null check: set this only on rows whose prefab has a TextTime child, otherwise _textTime
	/// is null and the write throws.
	/// </summary>
	public string TextTime
	{
		set{ _textTime.text = value; }
	}

	public string TextLimit
	{
		set{ _textLimit.text = value; }
	}
	#endregion This region is for public parameter

	#region PRIVATE PARAMETERS
	/// <summary>
	/// サムネイアイコン
	/// </summary>
	DalnomexThumbnailController thumb;
	#endregion This region is for private parameter

	#region PUBLIC METHODS
	
	/// <summary>
	/// CELLプレファブの生成（IAP）
	/// </summary>
	/// <returns>CELLプレファブのインスタンス</returns>
	/// <param name="parent">親オブジェクト</param>
	public static BuyQuartzCell CreateIAP(GameObject parent,string id)
	{
		const string PREFAB_PATH = "Prefabs/Window/BuyQuartz/BuyIAPCell";
		var go = Instantiate(Resources.Load<BuyQuartzCell>(PREFAB_PATH));
		go.MoveParentWithLocalTransform(parent);
		go.SetLayer(parent.layer);

		// The thumbnail is built after the row is instantiated because it is parented under the
		// row's serialized _thumbBase.
		go.thumb = DalnomexThumbnailController.Create(go._thumbBase.gameObject,DalnomexThumbnailController.ThumbSize.SIZE_M);
		go.thumb.ActiveDetailWindow(true);
		go.thumb.SetDepth(3);
		go.thumb.UpdatePackageItem(id);
		return go;
	}

	/// <summary>
	/// 購入ボタン
	/// </summary>
	public DalnomexButtonBase ButtonBuy
	{
		get
		{
			// Searched on every read, so the prefab must contain a ButtonBuy child.
			return transform.Find("ButtonBuy").GetComponent<DalnomexButtonBase>();
		}
	}

	/// <summary>
	/// 個数表示
	/// </summary>
	public string TextAmount
	{
		set{ _textAmount.text = value; }
	}

	/// <summary>
	/// 金額表示
	/// </summary>
	public string TextPrice
	{
		set{ _textPrice.text = value; }
	}

	/// <summary>
	/// BuyQuartzCellプレファブの生成
	/// </summary>
	/// <returns>BuyQuartzCellプレファブのインスタンス</returns>
	/// <param name="parent">親オブジェクト</param>
	public static BuyQuartzCell Create(GameObject parent)
	{
		const string PREFAB_PATH = "Prefabs/Window/BuyQuartz/BuyQuartzCell";
		var go = Instantiate(Resources.Load<BuyQuartzCell>(PREFAB_PATH));
		go.MoveParentWithLocalTransform(parent);
		go.SetLayer(parent.layer);

		go.thumb = DalnomexThumbnailController.Create(go._thumbBase.gameObject,DalnomexThumbnailController.ThumbSize.SIZE_M);
		go.thumb.ActiveDetailWindow(true);
		go.thumb.SetDepth(3);
		// Differs from CreateIAP only in the prefab path and in the thumbnail showing quartz
		// instead of a package item.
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
		_textAmount = transform.Find("TextAmount").GetComponent<UILabel>();
		_textPrice = transform.Find("TextPrice").GetComponent<UILabel>();
		// Optional children: Transform.Find returns null when they are absent, leaving these
		// fields null, which CloseIAPTextButton checks.
		if (transform.Find("TextTime")) 
		{
			_textTime = transform.Find("TextTime").GetComponent<UILabel>();
		}
		if (transform.Find("TextLimit")) 
		{
			_textLimit = transform.Find("TextLimit").GetComponent<UILabel>();
		}
	}

	/// <summary>
	/// ボーナス文言の表示
	/// </summary>
	/// <param name="text">書き込む文章</param>
	public void SetBonus(string text)
	{
		_bonusLabelImg.SetActive(true);
		_bonusLabel.text = text;

		// The amount label is recolored as well, so rows with a bonus show their amount in a
		// different color.
		DalnomexLabelColor.UpdateLabelColor(_textAmount, DalnomexLabelColor.ColorType.DANGER_PINK1_NUM,true);
	}
	#endregion This region is for private methods

	public void CloseIAPTextButton()
	{
		// Each part is checked on its own, so this works on either prefab, whichever of these
		// children it has.
		if (_textTime != null)
		{
			_textTime.text = string.Empty;
			_textTime.gameObject.SetActive(false);
		}
		if (_textLimit != null)
		{
			_textLimit.text = string.Empty;
			_textLimit.gameObject.SetActive(false);
		}
		if (_textureLimit != null)
		{
			_textureLimit.SetActive(false);
		}
		if (_textureEndTime != null)
		{
			_textureEndTime.SetActive(false);
		}
	}
}
