/*
 * Creates the panel shown before migration or account restore by instantiating its prefab under
 * the parent on the parent's layer. Its two labels take the strings the caller passes in, not
 * localization keys.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// Migration 移行もしくはアカウント引き継ぎ前 内容.
/// </summary>
public class MigrationBeforeMigrationOrAccountRestoreContent : MonoBehaviourExtend
{
	// プリファブパス.
	private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationBeforeMigrationOrAccountRestoreContent";


	// 変数の宣言.
	[SerializeField] private UILabel _message1Txt;
	[SerializeField] private UILabel _message2Txt;


	// 生成.
	public static MigrationBeforeMigrationOrAccountRestoreContent Create(GameObject parent, string message1, string message2)
	{
		var content = Object.Instantiate(Resources.Load<MigrationBeforeMigrationOrAccountRestoreContent>(_PREFAB_PATH));
		content.AddChildWithLocalTransform(content.gameObject, parent);
		content.SetLayer(parent.layer);
		// The caller's first string goes to the first label and the second to the second; the text
		// is written exactly as passed.
		content._message1Txt.text = message1;
		content._message2Txt.text = message2;
		return content;
	}
}
