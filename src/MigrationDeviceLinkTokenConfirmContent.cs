/*
 * Loads a confirmation panel from a prefab and fills its two labels with localized text about
 * generating a device link token. ExecuteGetUserIdHash starts a coroutine on this component. The
 * coroutine asks PlatformConnectionManager for the user id hash and passes the success flag and
 * uid to the caller's callback.
 */
using Network;
using System;
using System.Collections;
using UnityEngine;
using TalsaRa.InvokeExtension;
public class MigrationDeviceLinkTokenConfirmContent : MonoBehaviour
{
    #region define
    private const string _PREFAB_PATH = 
            "Prefabs/Window/Migration/MigrationDeviceLinkTokenConfirmContent";
    #endregion

    #region property
    [SerializeField]
    private UILabel _message1Txt;
    [SerializeField]
    private UILabel _message2Txt;
    #endregion

    #region create
    public static MigrationDeviceLinkTokenConfirmContent Create(GameObject parent)
    {
        var prefab = Resources.Load<MigrationDeviceLinkTokenConfirmContent>(_PREFAB_PATH);
        var content = Instantiate<MigrationDeviceLinkTokenConfirmContent>(prefab);
        content._Initialize();

        return content;
    }
    #endregion

    #region private method
    private void _Initialize()
    {
        _UpdateMessage();
    }

    private void _UpdateMessage()
    {
        _message1Txt.text = Localize.Get("migration.confirm_generate_device_link_token.window.message1");
        _message2Txt.text = Localize.Get("migration.confirm_generate_device_link_token.window.message2");
    }
    #endregion

    #region  public method    
    public void ExecuteGetUserIdHash(Action<bool, string> callback)
    {
        StartCoroutine(_ExecuteGetUserIdHash(callback));
    }
    #endregion

    #region coroutine
    private IEnumerator _ExecuteGetUserIdHash(Action<bool, string> callback)
    {
        // Defaults report failure with a null uid if the platform callback never assigns them.
        bool isSuccess = false;
        string uid = null;

        // Yielding on the nested coroutine waits for it to finish, so the captured locals are set
        // before they are read.
        yield return StartCoroutine(
            PlatformConnectionManager.Instance.GetUserIdHash((bool e, IUserIdHash h) =>
            {
                isSuccess = e;
                // A success flag can still arrive with a null hash object, in which case uid stays
                // null.
                if (h != null)
                {
                    uid = h.uid;
                }
            }));

        // On failure the callback is invoked with false, so callers can close or reset the dialog.
        if (!isSuccess)
        {
            Debug.LogError("_ExecuteGetUserIdHash fail(isSuccess : " + isSuccess + ")");
            callback.InvokeSafe<bool, string>(isSuccess, uid);
            yield break;
        }

        // On success, the callback receives true and the uid, which may be null as noted above.
        callback.InvokeSafe<bool, string>(isSuccess, uid);
    }
    #endregion
}
