using UnityEngine;

/// <summary>
/// Bundles what Create hands to a concrete item-use dialog: the object to build under and the item
/// being used.
/// </summary>
public struct ItemUseInterfaceSetting {
	public GameObject parent;
	public Network.UserItemInfo itemInfo;

	public ItemUseInterfaceSetting(GameObject parent, Network.UserItemInfo itemInfo) {
		this.parent = parent;
		this.itemInfo = itemInfo;
	}
}

/// <summary>
/// アイテム利用時に表示を作る
/// </summary>
public abstract class ItemUseInterface : TalsaRa.MonoBehaviourExtend , IItemUse {

	/// <summary>
	/// 生成された時の処理
	/// </summary>
	public System.Action OnOpen;

	/// <summary>
	/// 閉じた時の処理
	/// </summary>
	public System.Action OnClose;

	/// <summary>
	/// 使用後の処理
	/// </summary>
	public System.Action<UseResult> OnUse;
	
	/// <summary>
	/// 使用結果
	/// </summary>
	public enum UseResult {
		/// <summary>エラー</summary>
		ERROR,
		/// <summary>キャンセル</summary>
		CANCEL,
		/// <summary>使用成功</summary>
		SUCCESS,
	}

	/// <summary>
	/// Set only by Create, so subclasses can rely on it only from CreateItemUseInterface onward.
	/// </summary>
	protected ItemUseInterfaceSetting setting;

	/// <summary>
	/// Stores the setting before calling CreateItemUseInterface, so the override already sees
	/// parent and itemInfo.
	/// </summary>
	public void Create(ItemUseInterfaceSetting setting) {
		this.setting = setting;
		CreateItemUseInterface();
	}

	/// <summary>
	/// 処理を実行する際に使用する生成処理
	/// </summary>
	protected abstract void CreateItemUseInterface();
	/// <summary>
	/// アイテムが使用可能かどうか
	/// </summary>
	public abstract bool CanUseItem();
	public abstract void Open();
	public abstract void Close();
	public abstract void Use();

	/// <summary>
	/// 使用できなかった場合に、何かポップアップを表示して理由を伝えたりする時に使用する
	/// </summary>
	public abstract void ShowCantUsePopup();
	

}
