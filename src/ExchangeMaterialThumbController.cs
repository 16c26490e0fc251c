/*
 * Shows an exchange material thumbnail with an optional quantity label and opens a detail popup
 * for it. UpdateExchangeMaterial derives assetName from the material id and shows the quantity
 * only when one is given. SetWindowData caches the id, name and description that ShowDetailWindow
 * later passes to the popup. Initialize hides the quantity label until UpdateExtendParam or
 * UpdateLabelColor shows it again.
 */
using TalsaRa;
using Network;
using UnityEngine;
using static DalnomexThumbnailController;

public class ExchangeMaterialThumbController : MonoBehaviourExtend, DalnomexThumbnailController.IThumbnailController
{
	public const string THUMB_ITEM_PREFIX = "img_item_";

	[SerializeField] private UILabel _extendLbl;
	[SerializeField] private DalnomexLabelColor _extendLblColor;
	[SerializeField] private UISprite _bg;

	private GameObject _uiRootGo = null;

	private string _materialId;
	private string _materialName;
	private string _materialDescription;

	public string assetName { get; private set; }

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

	public static ExchangeMaterialThumbController Create(GameObject parent)
	{
		var prefab = Resources.Load<ExchangeMaterialThumbController>("Prefabs/ExchangeMaterialThumbBase");
		var instance = Instantiate(prefab);
		instance.MoveParentWithLocalTransform(parent);

		return instance;
	}

	public void Initialize()
	{
		ActiveExtendUI(false);
	}

	public void UpdateExchangeMaterial(ExchangeMaterialInfo info, int? quantity = null)
	{
		// For example, id 12 gives assetName img_item_12.
		assetName = ExchangeMaterialThumbController.THUMB_ITEM_PREFIX + info.exchangeMaterialId;

		// A null quantity leaves the label as it was: hidden after Initialize, or still showing an
		// earlier value.
		if (quantity.HasValue)
		{
			UpdateExtendParam(quantity.Value);
		}
	}

	private void ActiveExtendUI(bool active)
	{
		_extendLbl.gameObject.SetActive(active);
	}

	public void UpdateExtendParam(int quantity)
	{
		ActiveExtendUI(true);
		_extendLbl.text = string.Format("x{0}", quantity);
	}

	public void UpdateLabelColor(DalnomexLabelColor.ColorType colorType)
	{
		ActiveExtendUI(true);
		_extendLblColor.UpdateLabelFont(_extendLbl, colorType);
		DalnomexLabelColor.UpdateLabelColor(_extendLbl, colorType);
	}

	public void SetDepth(int baseDepth)
	{
		SetChildDepth(this.transform, baseDepth);
		// Set after the children are shifted, so the background ends two below baseDepth even if
		// it is itself a child; with baseDepth 10 it gets 8.
		_bg.depth = baseDepth - 2;
	}

	private void SetChildDepth(Transform t, int baseDepth)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			UIWidget widget = child.gameObject.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.depth += baseDepth;
			}
			SetChildDepth(child.transform, baseDepth);
		}
	}

	public void SetWindowData(ExchangeMaterialInfo info)
	{
		_materialId = info.exchangeMaterialId;
		_materialName = info.name;
		_materialDescription = info.description;
	}

	public void ShowDetailWindow()
	{
		// Only an inactive object or a missing UI root stops the popup from opening.
		if (!this.gameObject.activeSelf || uiRootGo == null) { return; }

		var window = ThumbDetailWindow.Create(uiRootGo);
		window.SetContent(_materialId, _materialName, _materialDescription, ThumbDetailWindow.ContentType.EXCHANGE_MATERIAL);
		window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close);
		window.Open();
    }

	GameObject DalnomexThumbnailController.IThumbnailController.gameObject { get { return gameObject; } }
}
