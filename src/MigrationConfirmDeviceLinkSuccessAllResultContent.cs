/*
 * Creates the panel for a fully successful device link confirmation. Create loads the prefab,
 * attaches it under the parent on the parent's layer, and writes a localized message into the
 * single label.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// Migration 引き継ぎコート 確認デバイス接続 成功結果 全て結果(連絡先が一致) 内容.
/// </summary>
public class MigrationConfirmDeviceLinkSuccessAllResultContent : MonoBehaviourExtend
{
	// プリファブパス.
	private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationConfirmDeviceLinkSuccessAllResultContent";


	// 変数の宣言.
	[SerializeField] private UILabel _messageTxt;


	// 生成.
	public static MigrationConfirmDeviceLinkSuccessAllResultContent Create(GameObject parent)
	{
		// The asset loaded from _PREFAB_PATH is cloned with Instantiate, so the prefab asset
		// itself is not changed.
		MigrationConfirmDeviceLinkSuccessAllResultContent content = Object.Instantiate(Resources.Load<MigrationConfirmDeviceLinkSuccessAllResultContent>(_PREFAB_PATH));
		content.AddChildWithLocalTransform(content.gameObject, parent);
		content.SetLayer(parent.layer);
		content._Initialize();
		return content;
	}


	// 初期化.
	private void _Initialize()
	{
		this._UpdateMessage();
	}


	// メッセージ更新.
	private void _UpdateMessage()
	{
		this._messageTxt.text = Localize.Get("migration.confirm_device_link.success_all_result_window.message");
	}
}
