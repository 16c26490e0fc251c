/*
 * Creates the account restore result panel: Create loads the prefab, attaches it under the given
 * parent on the parent's layer, and then fills its single label from localization, so the returned
 * instance is ready to show.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// Migration アカウント引き継ぎ Result内容.
/// </summary>
public class MigrationAccountRestoreResultContent : MonoBehaviourExtend
{
	// プリファブパス.
	private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationAccountRestoreResultContent";


	// 変数の宣言.
	[SerializeField] private UILabel _messageTxt;


	// 生成.
	public static MigrationAccountRestoreResultContent Create(GameObject parent)
	{
		// The prefab must exist at _PREFAB_PATH in a Resources folder; the result of
		// Resources.Load is passed straight to Instantiate without a check.
		MigrationAccountRestoreResultContent content = Object.Instantiate(Resources.Load<MigrationAccountRestoreResultContent>(_PREFAB_PATH));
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
		this._messageTxt.text = Localize.Get("migration.account_restore.result_window.message");
	}
}
