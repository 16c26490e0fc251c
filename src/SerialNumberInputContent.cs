/*
 * Input body for redeeming a serial number. Create instantiates the prefab under parent and clears
 * the input field at once. Start runs later: it downloads the banner from
 * GameDefine.SerialNumber_URL into _serialTexture, sets the field's placeholder text and installs
 * Utility.InputValidate as the field's per-character validator. SerialNumberInputVal reads and
 * writes the field directly.
 */
using UnityEngine;
using TalsaRa;

public class SerialNumberInputContent : MonoBehaviourExtend
{
	const string _PREFAB_PATH = "Prefabs/Window/SerialNumber/SerialNumberInputContent";

	/// <summary>
	/// シリアルナンバー用入力フォーム
	/// </summary>
	[SerializeField] private UIInput _serialNumberInput;
	/// <summary>
	/// シリアルナンバー画像
	/// </summary>
	[SerializeField] private UITexture _serialTexture;
		
	/// <summary>
	/// 入力中のシリアルナンバー
	/// </summary>
	public string SerialNumberInputVal
	{
		get{ return _serialNumberInput.value;}
		set{ _serialNumberInput.value = value;}
	}

	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		StartCoroutine (_LoadTexture ());
		_serialNumberInput.defaultText = "輸入兌換碼";
		_serialNumberInput.onValidate = Utility.InputValidate;
	}


	/// <summary>
	/// Creates this instance.
	/// </summary>
	public static SerialNumberInputContent Create(GameObject parent)
	{
		SerialNumberInputContent go = Instantiate (Resources.Load<SerialNumberInputContent> (_PREFAB_PATH));
		// Parents the new instance under parent with its local transform kept.
		go.AddChildWithLocalTransform (go.gameObject, parent);
		go.SetLayer (parent.layer);
		go._Initialize();
		return go;
	}


	/// <summary>
	/// 初期化を行います
	/// </summary>
	private void _Initialize()
	{
		_UpdateMessage ();
	}

	
	/// <summary>
	/// 入力欄をクリアします
	/// </summary>
	private void _UpdateMessage()
	{
		_serialNumberInput.value = string.Empty;
	}
	
	//バナー用の画像をテクスチャーにセット
	private System.Collections.IEnumerator _LoadTexture()
	{
		string BANNER_TEXTURE_URL = GameDefine.SerialNumber_URL;

		yield return StartCoroutine(DalnomexBannerUtility.LoadImage(BANNER_TEXTURE_URL, _UpdateBannerTexture));
	}
	
	/// <summary>
	/// Called by the banner loader when the download finishes; the received texture becomes the
	/// banner image.
	/// </summary>
	private void _UpdateBannerTexture(Texture2D texture, bool success)
	{
		_serialTexture.mainTexture = texture as Texture;
	}
}
