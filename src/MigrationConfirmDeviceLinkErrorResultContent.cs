/*
 * Creates the device link error result panel: Create instantiates the prefab, attaches it under
 * the parent on the parent's layer, and then writes two localized messages into its labels. The
 * text is set once, at creation.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// Migration 引き継ぎコート 確認デバイス接続 失敗結果 エラー結果 内容.
/// </summary>
public class MigrationConfirmDeviceLinkErrorResultContent : MonoBehaviourExtend
{
	// プリファブパス.
	private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationConfirmDeviceLinkErrorResultContent";


	// 変数の宣言.
	[SerializeField] private UILabel _message1Txt;
	[SerializeField] private UILabel _message2Txt;


	// 生成.
	public static MigrationConfirmDeviceLinkErrorResultContent Create(GameObject parent)
	{
		MigrationConfirmDeviceLinkErrorResultContent content = Object.Instantiate(Resources.Load<MigrationConfirmDeviceLinkErrorResultContent>(_PREFAB_PATH));
		content.AddChildWithLocalTransform(content.gameObject, parent);
		// Using the parent's layer lets the new content render together with the window it is
		// placed in.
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
		this._message1Txt.text = Localize.Get("migration.confirm_device_link.error_result_window.message1");
		this._message2Txt.text = Localize.Get("migration.confirm_device_link.error_result_window.message2");
	}
}
