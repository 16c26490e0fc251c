/*
 * Creates the panel that reports that the migration check failed during device link confirmation.
 * Create instantiates the prefab, attaches it under the parent, copies the parent's layer, and
 * fills three labels from localization keys before returning it. Nothing refreshes the text after
 * that.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// Migration 引き継ぎコード 確認デバイス接続 移行失敗結果(移行できるかを確認) 移行失敗結果 内容.
/// </summary>
public class MigrationConfirmDeviceLinkMigrationFailureCheckMigrationResultContent : MonoBehaviourExtend
{
	// プリファブパス.
	private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationConfirmDeviceLinkMigrationFailureCheckMigrationResultContent";


	// 変数の宣言.
	[SerializeField] private UILabel _message1Txt;
	[SerializeField] private UILabel _message2Txt;
	[SerializeField] private UILabel _message3Txt;


	// 生成.
	public static MigrationConfirmDeviceLinkMigrationFailureCheckMigrationResultContent Create(GameObject parent)
	{
		// Resources.Load must find a prefab with this component at _PREFAB_PATH; the result goes
		// straight to Instantiate without a check.
		MigrationConfirmDeviceLinkMigrationFailureCheckMigrationResultContent content = Object.Instantiate(Resources.Load<MigrationConfirmDeviceLinkMigrationFailureCheckMigrationResultContent>(_PREFAB_PATH));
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
		// Each label has its own key, so the order of message1 to message3 matches the order of
		// the serialized labels.
		this._message1Txt.text = Localize.Get("migration.confirm_device_link.failure_check_migration_result_window.message1");
		this._message2Txt.text = Localize.Get("migration.confirm_device_link.failure_check_migration_result_window.message2");
		this._message3Txt.text = Localize.Get("migration.confirm_device_link.failure_check_migration_result_window.message3");
	}
}
