/*
 * Shows a name, a description and a medium thumbnail inside the item detail window. Create
 * instantiates the prefab under a parent on the parent's layer. Each SetContent overload fills the
 * labels, creates a thumbnail under _thumbParent at depth 5 with its background on, and loads it
 * either by content type and id or from ability data.
 */
using UnityEngine;
using TalsaRa;

/// <summary>サムネ詳細コンテンツ</summary>
public class ThumbDetailContent : MonoBehaviourExtend
{
	/// <summary>プレハブパス</summary>
	private const string PREFAB_PATH = "Prefabs/Window/ThumbDetailContent";

	/// <summary>サムネの階層</summary>
	private const int THUMB_DEPTH = 5;

	/// <summary>アイテム名</summary>
	[SerializeField]
	private UILabel _itemName;

	/// <summary>アイテム説明</summary>
	[SerializeField]
	private UILabel _itemDescription;

	/// <summary>サムネ格納ゲームオブジェクト</summary>
	[SerializeField]
	private GameObject _thumbParent;

	/// <summary>生成</summary>
	public static ThumbDetailContent Create(GameObject parent)
	{
		//コンテンツ内容を生成
		ThumbDetailContent instance = Instantiate(Resources.Load<ThumbDetailContent>(PREFAB_PATH));
		
		//親に追加
		instance.MoveParentWithLocalTransform(parent);
		instance.SetLayer(parent.layer);
		
		return instance;
	}

	/// <summary>コンテンツ設定</summary>
	public void SetContent(string id, string name, string description, ThumbDetailWindow.ContentType type)
	{
		_itemName.text = name;
		_itemDescription.text = description;
		DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(_thumbParent, DalnomexThumbnailController.ThumbSize.SIZE_M);
		thumb.SetDepth(THUMB_DEPTH);
		thumb.ActiveBackground(true);

		// ABILITY has no case here and, like any unlisted type, leaves the thumbnail unloaded;
		// abilities go through the overload taking ability data.
		switch (type)
		{
		case ThumbDetailWindow.ContentType.ITEM:
			thumb.UpdateItem(id, null);
			break;
		case ThumbDetailWindow.ContentType.EXCHANGE_MATERIAL:
			thumb.UpdateMaterial(id);
			break;
		// LUNA, QUARTZ and SUPPORT ignore the id.
		case ThumbDetailWindow.ContentType.LUNA:
			thumb.UpdateLuna();
			break;
		case ThumbDetailWindow.ContentType.QUARTZ:
			thumb.UpdateQuartz();
			break;
		case ThumbDetailWindow.ContentType.SUPPORT:
			thumb.UpdateSupport();
			break;
		case ThumbDetailWindow.ContentType.DRESS:
			thumb.UpdateDressReward(id, false);
			break;
		case ThumbDetailWindow.ContentType.CARD:
			thumb.UpdateCard(id);
			break;
		case ThumbDetailWindow.ContentType.KEY_ITEM:
			thumb.UpdateKeyItem(id, false);
			break;
		default:
			break;
		}
	}

	/// <summary>コンテンツ設定</summary>
	public void SetContent(Dalnomex.Api.RewardNormalAbilityResponseData abilityData, string name, string description)
	{
		_itemName.text = name;
		_itemDescription.text = description;
		DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(_thumbParent, DalnomexThumbnailController.ThumbSize.SIZE_M);
		thumb.SetDepth(THUMB_DEPTH);
		thumb.ActiveBackground(true);

		thumb.UpdateAbility(abilityData);
	}
}
