/*
 * Shows the id and password of a newly created account migration. Create instantiates the prefab
 * under a parent with its layer but sets no text. ExecuteGenerateMigrationToken asks the
 * connection manager to create the migration from the given info. On success the labels show the
 * info's id and password and the callback gets true; on failure the code only logs and the
 * callback is not called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;

public class MigrationPasswordGenerationResultContent : MonoBehaviourExtend
{
    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationPasswordGenerationResultContent";

    [SerializeField] private UILabel _userid;
    [SerializeField] private UILabel _password;

    public static MigrationPasswordGenerationResultContent Create(GameObject parent)
    {
        var content = Instantiate(Resources.Load<MigrationPasswordGenerationResultContent>(_PREFAB_PATH));

        content.AddChildWithLocalTransform(content.gameObject, parent);
        content.SetLayer(parent.layer);

        return content;
    }

    public void ExecuteGenerateMigrationToken(IAccountMigrationInfo accountMigrationInfo, System.Action<bool> onExecuteGenerateMigrationToken)
    {
        StartCoroutine(_ExecuteGenerateMigrationToken(accountMigrationInfo, onExecuteGenerateMigrationToken));
    }

    private IEnumerator _ExecuteGenerateMigrationToken(IAccountMigrationInfo accountMigrationInfo, System.Action<bool> onExecuteGenerateMigrationToken)
    {
        var isSuccess = false;
        // The awaited nested coroutine sets isSuccess through the lambda before the check below
        // reads it.
        yield return StartCoroutine(PlatformConnectionManager.Instance.CreateAccountMigration(accountMigrationInfo, e =>
        {
            isSuccess = e;
        }));

        if (isSuccess == false)
        {
            Debug.LogError("_ExecuteCreateMigrationToken fail(isSuccess : " + isSuccess + ", accountMigrationInfo : " + accountMigrationInfo + ", accountMigrationInfo.id : " + accountMigrationInfo.id + ")");
            yield break;
        }

        this._userid.text = accountMigrationInfo.id;
        this._password.text = accountMigrationInfo.password;

        InvocationHelper.InvokeSafe(onExecuteGenerateMigrationToken, isSuccess);
    }
}
