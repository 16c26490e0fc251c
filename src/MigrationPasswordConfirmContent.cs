/*
 * Shows a two-line confirmation message and fetches a hash of the user id. Create builds the
 * prefab under a parent with the parent's layer and sets the localized lines. ExecuteGetUserIdHash
 * runs the request on this component as a coroutine. The callback runs once per call with the
 * success flag and the uid.
 */
using System.Collections;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using UnityEngine;

public class MigrationPasswordConfirmContent : MonoBehaviourExtend
{
    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationPasswordConfirmContent";

    [SerializeField] private UILabel _message1Txt;
    [SerializeField] private UILabel _message2Txt;

    public static MigrationPasswordConfirmContent Create(GameObject parent)
    {
        var content = Instantiate(Resources.Load<MigrationPasswordConfirmContent>(_PREFAB_PATH));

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
        _message1Txt.text = Localize.Get("migration.generate_password_confirm.window.message1");
        _message2Txt.text = Localize.Get("migration.generate_password_confirm.window.message2");
    }

    public void ExecuteGetUserIdHash(System.Action<bool, string> callback)
    {
        StartCoroutine(_ExecuteGetUserIdHash(callback));
    }

    private IEnumerator _ExecuteGetUserIdHash(System.Action<bool, string> callback)
    {
        var isSuccess = false;
        string uid = null;

        yield return StartCoroutine(PlatformConnectionManager.Instance.GetUserIdHash((e, h) =>
        {
            isSuccess = e;
            // The response object may be null, so uid stays null unless one arrives; it is copied
            // even when the flag is false.
            if (h != null)
            {
                uid = h.uid;
            }
        }));

        if (isSuccess == false)
        {
            Debug.LogError("_ExecuteGetUserIdHash fail(isSuccess : " + isSuccess + ")");
            // Failure still invokes the callback, passing false and whatever uid was captured.
            InvocationHelper.InvokeSafe(callback, isSuccess, uid);
            yield break;
        }

        InvocationHelper.InvokeSafe(callback, isSuccess, uid);
    }
}
