/*
 * Shows the result of entering a device link token. Create builds the prefab under a parent with
 * the parent's layer and sets its message. ExecuteDeviceLink asks the connection manager to apply
 * the token from the given info. The callback runs once per call, with false on failure and true
 * on success.
 */
using System.Collections;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;

public class MigrationDeviceLinkTokenInputResultContent : MonoBehaviourExtend
{
    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationDeviceLinkTokenInputResultContent";

    [SerializeField] private UILabel _messageTxt;

    public static MigrationDeviceLinkTokenInputResultContent Create(GameObject parent)
    {
        var content = Instantiate(Resources.Load<MigrationDeviceLinkTokenInputResultContent>(_PREFAB_PATH));

        content.AddChildWithLocalTransform(content.gameObject, parent);
        content.SetLayer(parent.layer);

        content._Initialize();
        return content;
    }

    private void _Initialize()
    {
        _UpdateMessage();
    }

    private void _UpdateMessage()
    {
        this._messageTxt.text = Localize.Get("migration.device_link_token_input.result_window.message");
    }

    public void ExecuteDeviceLink(IDeviceLinkInfo deviceLinkInfo, System.Action<bool> onExecuteInputDeviceLinkToken)
    {
        StartCoroutine(_ExecuteDeviceLink(deviceLinkInfo, onExecuteInputDeviceLinkToken));
    }

    private IEnumerator _ExecuteDeviceLink(IDeviceLinkInfo deviceLinkInfo, System.Action<bool> onExecuteInputDeviceLinkToken)
    {
        var isSuccess = false;
        // The nested coroutine is awaited so that the success flag written by the lambda is final
        // before it is read below.
        yield return StartCoroutine(PlatformConnectionManager.Instance.ApplyMigrationToken(deviceLinkInfo, e =>
        {
            isSuccess = e;
        }));

        if (isSuccess == false)
        {
            Debug.LogError("_ExecuteDeviceLink fail");
            // Failure reports false explicitly before stopping.
            InvocationHelper.InvokeSafe(onExecuteInputDeviceLinkToken, false);
            yield break;
        }
        InvocationHelper.InvokeSafe(onExecuteInputDeviceLinkToken, isSuccess);
    }
}
