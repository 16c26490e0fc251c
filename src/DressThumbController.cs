/*
 * Shows a dress thumbnail and, on request, a detail popup for that dress. UpdateDress looks the
 * dress up in master data, records its icon id as assetName and can load the face icon of the
 * dress's character. SetWindowData separately caches the id, name and description the popup needs,
 * and ShowDetailWindow opens the popup from that cache, so it does nothing until SetWindowData has
 * succeeded.
 */
using TalsaRa;
using Network;
using UnityEngine;
using static DalnomexThumbnailController;

public class DressThumbController : MonoBehaviourExtend, DalnomexThumbnailController.IThumbnailController
{
	#region consts

	public const string LOCALIZE_WINDOW_DRESS_DETAIL = "ui.popup.dress.detail";

    #endregion	// consts

    [SerializeField] private UISprite _shadowSprite;
	[SerializeField] private UITexture _faceTex;
	[SerializeField] private TextureAssetLoader _faceLoader;

	private GameObject _uiRootGo = null;

	/// <summary>
	/// 詳細ウィンドウに表示する衣装孖IDを保持しておく
	/// </summary>
	private string _dressId = null;
	private string _dressName;
	private string _dressDescription;

	public string assetName { get; private set; }

	/// <summary>
	/// Looked up on first use and cached; a null result is not cached, so the lookup repeats on the
	/// next access.
	/// </summary>
	private GameObject uiRootGo
	{
		get
		{
			if (_uiRootGo == null)
			{
				_uiRootGo = ScreenManager.GetUIRootObject();
			}
			return _uiRootGo;
		}
	}

	public static DressThumbController Create(GameObject parent)
	{
		// The prefab is loaded from Resources on every call, and each call yields a new instance
		// that is then moved under parent.
		var prefab = Resources.Load<DressThumbController>("Prefabs/DressThumbBase");
		var instance = Instantiate(prefab);
		instance.MoveParentWithLocalTransform(parent);

		return instance;
	}

	public void Initialize()
	{
	}

	public void UpdateDress(string dressId, bool hasCharaIcon = false)
	{
		var dress = DalnomexDataManager.GetMaster().GetDressInfo(dressId);
		// A missing dress, or one with no icon id, logs an error and leaves assetName and the face
		// icon as they were.
		if (dress == null || string.IsNullOrEmpty(dress.resourceIconId))
		{
			Debug.LogError("DressIconData not found." + dressId);
			return;
		}

		assetName = dress.resourceIconId;

		_faceTex.gameObject.SetActive(hasCharaIcon);
		_faceTex.enabled = hasCharaIcon;

		if (hasCharaIcon)
		{
			var chara = DalnomexDataManager.GetMaster().GetCharacterInfo(dress.characterId);
			// An unknown character id yields an empty path, which is still passed to the loader.
			var faceIconPath = chara == null ? string.Empty : DalnomexResourceDefine.Image.GetCharacterIcon(chara.assetId);
			_faceLoader.LoadAsset(faceIconPath);
		}
	}

	/// <summary>
	/// ThumbBaseの生成物が多重レイアウトになるため各ウィジェットのデプスに深さを足す
	/// </summary>
	public void SetDepth(int baseDepth)
	{
		SetChildDepth(this.transform, baseDepth);
	}

	private void SetChildDepth(Transform t, int baseDepth)
	{
		// Recurses through every descendant but never touches the root's own widget. Depths are
		// added rather than set, so two calls of SetDepth(10) move a child at depth 2 to 22.
		for (int i = 0; i < t.childCount; ++i)
		{
			var child = t.GetChild(i);
			var widget = child.gameObject.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.depth += baseDepth;
			}
			SetChildDepth(child.transform, baseDepth);
		}
	}

	public void SetThumbSize(int size)
	{
		var thumbBase = gameObject.WeakAddComponent<UIWidget>();
		thumbBase.width = size;
		thumbBase.height = size;
	}

	public void ActiveShadow(bool active)
	{
		_shadowSprite.enabled = active;
	}

	public void SetWindowData(string dressId)
	{
		// Cleared first, so a failed lookup leaves ShowDetailWindow with nothing to open.
		_dressId = null;

		var dress = DalnomexDataManager.GetMaster().GetDressInfo(dressId);
		if (dress == null || string.IsNullOrEmpty(dress.resourceIconId))
		{
			Debug.LogError("DressIconData not found." + dressId);
			return;
		}

		_dressId = dress.dressId;
		_dressName = dress.name;
		// The description is the same localized text for every dress.
		_dressDescription = Localize.Get(LOCALIZE_WINDOW_DRESS_DETAIL);
	}

	public void ShowDetailWindow()
	{
		if (!this.gameObject.activeSelf || uiRootGo == null || _dressId == null) { return; }

		var window = ThumbDetailWindow.Create(uiRootGo);
		window.SetContent(_dressId, _dressName, _dressDescription, ThumbDetailWindow.ContentType.DRESS);
		window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close);
		window.Open();
	}

	GameObject DalnomexThumbnailController.IThumbnailController.gameObject { get { return gameObject; } }
}
