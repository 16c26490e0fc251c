/*
 * Confirm body for an in-app purchase. Awake caches the price label and starts downloading a
 * thumbnail named by the static ShopBuyQuartz._textureIAP, so that value must be set before Create
 * instantiates the prefab. The loader's callback assigns the downloaded texture to _thumb. Price
 * writes to the cached label, while Number only keeps the string.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;

public class BuyIAPConfirmContent : MonoBehaviourExtend
{
		private UILabel _labelPrice;
		private string _Number;
		[SerializeField] private UITexture _thumb;
		private const int DEFAULT_TEXTURE_SIZE = 2;
		private const string REQUEST_ADITIONAL_PARAM = "?v=";

	public string Price
	{
		set
		{
			if (_labelPrice != null) { _labelPrice.text = value; }
		}
	}

	public string Number
		{
			get{ return _Number;}
			set{ _Number = value;}
		}

	/// <summary>
	/// BuyIAPConfirmContentプレファブの生成
	/// </summary>
	/// <returns>BuyIAPConfirmContentプレファブのインスタンス</returns>
	/// <param name="parent">親オブジェクト</param>
	public static BuyIAPConfirmContent Create(GameObject parent)
	{
		const string PREFAB_PATH = "Prefabs/Window/BuyQuartz/BuyIAPConfirmContent";
		var go = Instantiate(Resources.Load<BuyIAPConfirmContent>(PREFAB_PATH));
		go.MoveParentWithLocalTransform(parent);
		go.SetLayer(parent.layer);
		return go;
	}

	private IEnumerator _LoadTexture(string _textureId)
	{
		// The URL is GameDefine.IAP_URL, then the id, then a fixed .png suffix with a query
		// string.
		string BANNER_TEXTURE_URL = GameDefine.IAP_URL + _textureId + ".png?t=1";

		yield return StartCoroutine(DalnomexBannerUtility.LoadImage(BANNER_TEXTURE_URL, _UpdateBannerTexture));
	}
	
	private void _UpdateBannerTexture(Texture2D texture, bool success)
	{
		_thumb.mainTexture = texture as Texture;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// The prefab must have a child named TextPrice, or GetComponent is called on null.
		_labelPrice = transform.Find("TextPrice").GetComponent<UILabel>();
		#region thumbnail
		StartCoroutine(_LoadTexture(ShopBuyQuartz._textureIAP));	
		#endregion
	}

}
