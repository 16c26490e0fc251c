/*
 * Shows one item's thumbnail, name, description, count and category notice inside the item-use
 * confirmation window. Create instantiates the prefab under a parent and matches its layer;
 * UpdateView then fills the thumbnail and labels.
 */
using Network;
using TalsaRa.InvokeExtension;
using UnityEngine;

public class ItemUseConfirmContent : TalsaRa.MonoBehaviourExtend
{
	private const string PREFAB_PATH = "Prefabs/Window/Item/ItemUseConfirmContent";

	#region serialize
	// アイテムアイコンを表示するウィジット
	[SerializeField]
	private UIWidget _thumbWidget;
	[SerializeField]
	private UILabel _nameLbl;
	[SerializeField]
	private UILabel _descriptionLbl;
	[SerializeField]
	private UILabel _totalCountLbl;
	[SerializeField]
	private UILabel _noticeLbl;
	#endregion region serialize

	#region private field

	private DalnomexThumbnailController thumbController;
	#endregion region private field

	#region overwrite MonoBehaviour

	/// <summary>
	/// For an active prefab this runs during Instantiate, so thumbController exists before Create
	/// returns and before UpdateView is called.
	/// </summary>
	void Awake()
	{
		thumbController = DalnomexThumbnailController.Create(_thumbWidget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
		thumbController.ActiveBackground(true);
	}
	#endregion overwrite MonoBehaviour

	public static ItemUseConfirmContent Create(GameObject parent)
	{
		ItemUseConfirmContent obj = GameObject.Instantiate(Resources.Load<ItemUseConfirmContent>(PREFAB_PATH));
		obj.AddChildWithLocalTransform(obj.gameObject, parent);
		obj.SetLayer(parent.layer);
		return obj;
	}

	public void UpdateView(UserItemInfo itemInfo)
	{
		if(itemInfo == null){
			Debug.LogError("not found ItemInfo");
			return;
		}

		// Items with a key use the key-item thumbnail; all others use the normal item thumbnail.
		if (itemInfo.key != null){
			thumbController.UpdateKeyItem(itemInfo.itemId, false);
		}
		else{
			thumbController.UpdateItem(itemInfo.itemId);
		}
		thumbController.SetDepth(3);

		_nameLbl.text = itemInfo.name;
		_descriptionLbl.text = itemInfo.description;
		_totalCountLbl.text = Utility.ConvertItemMaxQuantityText(itemInfo.quantity);
		_noticeLbl.text = GetNoticeLocalize(itemInfo);
	}

	/// <summary>
	/// A non-null key takes priority over the category. CARD_EXP and SKILL_LEVEL share one notice,
	/// and any other category gets an empty string.
	/// </summary>
	public static string GetNoticeLocalize(UserItemInfo itemInfo)
	{
		if(itemInfo.key != null){
			return Localize.Get("item_catalog.item_use_confirm_window.gate_key.notice");
		}else{
			switch(itemInfo.effect.category)
			{
				case GameEnum.ItemCategory.GACHA_TICKET:
					return Localize.Get("item_catalog.item_use_confirm_window.gacha.notice");

				case GameEnum.ItemCategory.LIMITBREAK_MATERIAL:
					return Localize.Get("item_catalog.item_use_confirm_window.limit_break.notice");

				case GameEnum.ItemCategory.CARD_EXP:
				case GameEnum.ItemCategory.SKILL_LEVEL:
					return Localize.Get("item_catalog.item_use_confirm_window.power_up.notice");

				case GameEnum.ItemCategory.EC_MATERIAL:
					return Localize.Get("item_catalog.item_use_confirm_window.ec_material.notice");

				case GameEnum.ItemCategory.EXCHANGE_TICKET:
					return Localize.Get("item_catalog.item_use_confirm_window.exchange_ticket.notice");

				case GameEnum.ItemCategory.ABILITY_RESET:
					return Localize.Get("item_catalog.item_use_confirm_window.ability_reset.notice");
			}
		}

		return string.Empty;
	}
}
