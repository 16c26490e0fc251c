/*
 * Shows the result of creating a device link token. Create instantiates the prefab under a parent,
 * matches the parent's layer and fills the fixed caption labels.
 * ExecuteGenerateDeviceLinkTokenToken then runs the request as a coroutine on this component. The
 * id and password from the passed info are shown, and the callback is invoked, only after the
 * request reports success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;

public class MigrationDeviceLinkTokenGenerationResultContent : MonoBehaviourExtend
{
    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationDeviceLinkTokenGenerationResultContent";
    [SerializeField] private UILabel _yourId;
    [SerializeField] private UILabel _yourPassword;
    [SerializeField] private UILabel _userid;
    [SerializeField] private UILabel _password;
    [SerializeField] private UILabel _messageTxt;

    public static MigrationDeviceLinkTokenGenerationResultContent Create(GameObject parent)
    {
        var content = Instantiate(Resources.Load<MigrationDeviceLinkTokenGenerationResultContent>(_PREFAB_PATH));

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
        this._messageTxt.text = Localize.Get("migration.generate_device_link_token.complete_window.message");
        this._yourId.text = Localize.Get("migration.account_migration_userid");
        this._yourPassword.text = Localize.Get("migration.devicelink_password");
    }

    public void ExecuteGenerateDeviceLinkTokenToken(IDeviceLinkInfo deviceLinkInfo, System.Action<bool> onExecuteGenerateDeviceLinkToken)
    {
        StartCoroutine(_ExecuteGenerateDeviceLinkToken(deviceLinkInfo, onExecuteGenerateDeviceLinkToken));
    }

    private IEnumerator _ExecuteGenerateDeviceLinkToken(IDeviceLinkInfo deviceLinkInfo, System.Action<bool> onExecuteGenerateDeviceLinkToken)
    {
        var isSuccess = false;
        // Waits for the manager's coroutine to finish, so isSuccess holds the value its callback
        // wrote; the lambda is the only path by which the result reaches this routine.
        yield return StartCoroutine(PlatformConnectionManager.Instance.CreateDeviceToken(deviceLinkInfo, e =>
        {
            isSuccess = e;
        }));

        // On failure this logs and ends without calling the callback, so the callback is only ever
        // given true.
        if (isSuccess == false)
        {
            Debug.LogError("_ExecuteCreateDeviceLinkToken fail(isSuccess : " + isSuccess + ")");
            yield break;
        }

        this._userid.text = deviceLinkInfo.id;
        this._password.text = deviceLinkInfo.password;

        InvocationHelper.InvokeSafe(onExecuteGenerateDeviceLinkToken, isSuccess);
    }
}
