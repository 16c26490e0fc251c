/// <summary>
/// DalnomexWindowManagerで管理されるウィンドウのインターフェース
/// </summary>
public interface IDalnomexWindowManager {

	/// <summary>
	/// ウィンドウの深度
	/// </summary>
	int popupDepth { get; set; }

	/// <summary>
	/// 管理用のウィンドウ名
	/// </summary>
	string popupName { get; }
}
