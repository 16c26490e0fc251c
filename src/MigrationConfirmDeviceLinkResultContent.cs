/*
 * Shows the device link confirmation result text and can run the platform device link check.
 * Create builds the panel and fills two localized labels. A later call to ExecuteConfirmDeviceLink
 * starts a coroutine on this component that waits for PlatformConnectionManager's check and then
 * passes the reported status to the caller's callback.
 */
using System.Collections;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

using Network;

/// <summary>
/// Migration 引き継ぎコード 確認デバイス接続結果 内容.
/// </summary>
public class MigrationConfirmDeviceLinkResultContent : MonoBehaviourExtend
{
	// プリファブパス.
	private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationConfirmDeviceLinkResultContent";


	// 変数の宣言.
	[SerializeField] private UILabel _message1Txt;
	[SerializeField] private UILabel _message2Txt;


	// 生成.
	public static MigrationConfirmDeviceLinkResultContent Create(GameObject parent)
	{
		MigrationConfirmDeviceLinkResultContent content = Object.Instantiate(Resources.Load<MigrationConfirmDeviceLinkResultContent>(_PREFAB_PATH));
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
		this._message1Txt.text = Localize.Get("migration.confirm_device_link.result_window.message1");
		this._message2Txt.text = Localize.Get("migration.confirm_device_link.result_window.message2");
	}


	// 確認デバイス接続を実行.
	public void ExecuteConfirmDeviceLink(System.Action<NativePlatform.CheckAndDeviceLinkConnection.Status> onExecuteGenerateMigrationToken)
	{
		// The coroutine runs on this component, so destroying or deactivating its GameObject
		// before the check finishes stops it, and the callback is not called.
		StartCoroutine(_ExecuteConfirmDeviceLink(onExecuteGenerateMigrationToken));
	}


	// 内部.
	private IEnumerator _ExecuteConfirmDeviceLink(System.Action<NativePlatform.CheckAndDeviceLinkConnection.Status> onExecuteGenerateMigrationToken)
	{
		bool isSuccess = false;
		// Starts as NONE, so the callback receives NONE if the check never reports a status.
		NativePlatform.CheckAndDeviceLinkConnection.Status ConnectionStatus = NativePlatform.CheckAndDeviceLinkConnection.Status.NONE;
		
		yield return StartCoroutine(PlatformConnectionManager.Instance.CheckAndDeviceLink(
			(bool e, NativePlatform.CheckAndDeviceLinkConnection.Status status) =>
		{
			isSuccess = e;
			ConnectionStatus = status;
		}));

		// A failed check is only logged; the callback still runs and receives whatever status the
		// check reported.
		if(isSuccess == false) { Debug.LogError("_ExecuteConfirmDeviceLink fail"); }

		onExecuteGenerateMigrationToken.InvokeSafe(ConnectionStatus);		
	}
}
