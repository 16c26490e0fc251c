/// <summary>
/// アイテム利用処理のインターフェース
/// </summary>
public interface IItemUse {

	/// <summary>
	/// 処理を実行する際に使用する生成処理
	/// </summary>
	void Create(ItemUseInterfaceSetting setting);

	/// <summary>
	/// アイテムが使用可能かどうか
	/// </summary>
	bool CanUseItem();

	void Open();

	void Close();

	void Use();

	/// <summary>
	/// 使用できなかった場合の表示
	/// </summary>
	void ShowCantUsePopup();
}
