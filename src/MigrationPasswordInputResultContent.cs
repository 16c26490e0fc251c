/*
 * Shows the result of applying an account migration. Create builds the prefab under a parent with
 * its layer and fills two localized message lines. ExecuteMigration asks the connection manager to
 * apply the migration from the given info. The callback runs once per call with the outcome, true
 * or false.
 */
using System.Collections;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;

public class MigrationPasswordInputResultContent : MonoBehaviourExtend
{
    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationPasswordInputResultContent";

    [SerializeField] private UILabel _message1Txt;
    [SerializeField] private UILabel _message2Txt;

    public static MigrationPasswordInputResultContent Create(GameObject parent)
    {
        var content = Instantiate(Resources.Load<MigrationPasswordInputResultContent>(_PREFAB_PATH));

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
        _message1Txt.text = Localize.Get("migration.password_input.result_window.message1");
        _message2Txt.text = Localize.Get("migration.password_input.result_window.message2");
    }

    public void ExecuteMigration(IAccountMigrationInfo accountMigrationInfo, System.Action<bool> onExecuteGenerateMigrationToken)
    {
        StartCoroutine(_ExecuteMigration(accountMigrationInfo, onExecuteGenerateMigrationToken));
    }

    private IEnumerator _ExecuteMigration(IAccountMigrationInfo accountMigrationInfo, System.Action<bool> onExecuteGenerateMigrationToken)
    {
        var isSuccess = false;
        // Awaiting the nested coroutine makes the lambda's write to isSuccess visible before it is
        // tested.
        yield return StartCoroutine(PlatformConnectionManager.Instance.ApplyAccountMigration(accountMigrationInfo, e =>
        {
            isSuccess = e;
        }));

        // Failure is only logged; control falls through, so the callback below still receives
        // false.
        if (isSuccess == false)
        {
            Debug.LogError("_ExecuteMigration fail");
        }
        InvocationHelper.InvokeSafe(onExecuteGenerateMigrationToken, isSuccess);
    }
}
