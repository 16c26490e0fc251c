/*
 * Creates the panel shown when device link confirmation finds no device information. Create loads
 * the prefab, attaches it under the parent on the parent's layer, and fills the one label from
 * localization.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// Migration 引き継ぎコード 確認デバイス接続 情報なし結果 内容.
/// </summary>
public class MigrationConfirmDeviceLinkNoDeviceResultContent : MonoBehaviourExtend
{
	// プリファブパス.
	private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationConfirmDeviceLinkNoDeviceResultContent";


	// 変数の宣言.
	[SerializeField] private UILabel _messageTxt;


	// 生成.
	public static MigrationConfirmDeviceLinkNoDeviceResultContent Create(GameObject parent)
	{
		// Instantiate works on the asset loaded from _PREFAB_PATH; the prefab must exist there
		// with this component on its root.
		MigrationConfirmDeviceLinkNoDeviceResultContent content = Object.Instantiate(Resources.Load<MigrationConfirmDeviceLinkNoDeviceResultContent>(_PREFAB_PATH));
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
		this._messageTxt.text = Localize.Get("migration.confirm_device_link.no_device_result_window.message");
	}
}
