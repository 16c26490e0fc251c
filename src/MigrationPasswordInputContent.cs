/*
 * Lets the user type an existing id and password. Create builds the prefab under a parent with its
 * layer, gives both inputs localized placeholders and sets Utility.InputValidate as their
 * validator. The caller sets the two message lines. UserIdInputVal and PasswordInputVal read the
 * current input text on each access.
 */
using UnityEngine;
using TalsaRa;

public class MigrationPasswordInputContent : MonoBehaviourExtend
{
    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationPasswordInputContent";

    [SerializeField] private UILabel _message1Txt;
    [SerializeField] private UIInput _userIdInput;
    [SerializeField] private UIInput _passwordInput;
    [SerializeField] private UILabel _message2Txt;
    /// <summary>
    /// These values are read live from the inputs, so call them after the user has finished typing.
    /// </summary>
    public string UserIdInputVal { get { return _userIdInput.value; } }
    public string PasswordInputVal { get { return _passwordInput.value; } }

    public static MigrationPasswordInputContent Create(GameObject parent)
    {
        var content = Instantiate(Resources.Load<MigrationPasswordInputContent>(_PREFAB_PATH));

        content.AddChildWithLocalTransform(content.gameObject, parent);
        content.SetLayer(parent.layer);

        content._Initialize();
        return content;
    }

    public void SetMessage1(string message)
    {
        _message1Txt.text = message;
    }

    public void SetMessage2(string message)
    {
        _message2Txt.text = message;
    }

    private void _Initialize()
    {
        _userIdInput.defaultText = Localize.Get("migration.userid_input");
        _userIdInput.onValidate = Utility.InputValidate;
        _passwordInput.defaultText = Localize.Get("migration.password_input");
        _passwordInput.onValidate = Utility.InputValidate;
    }
}
