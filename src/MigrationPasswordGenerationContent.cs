/*
 * Collects a new password twice, shown beside a given id, and reports after every edit whether the
 * pair is acceptable. Create stores the id before _Initialize so that _UpdateMessage can show it.
 * _Initialize sets the placeholders and hooks both inputs' change events to raise CheckOK with the
 * current result of isEnablePassword. Callers subscribe to CheckOK and read passwordInputValue
 * afterwards.
 */
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;

public class MigrationPasswordGenerationContent : MonoBehaviourExtend
{
    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationPasswordGenerationContent";

    [SerializeField] private UILabel _message1Txt;
    [SerializeField] private UILabel _userId;
    [SerializeField] private UILabel _passwordLabel;
    [SerializeField] private UIInput _passwordInput;
    [SerializeField] private UIInput _passwordConfirmInput;

    /// <summary>
    /// This is a localization key, not text; its localized value is both the inputs' placeholder
    /// and a value treated as not entered.
    /// </summary>
    private const string DEFAULT_PASSWORD = "migration.password_generation_default_message";
    private string _id;

    private System.Action<bool> _checkOK;
    public event System.Action<bool> CheckOK { add { _checkOK += value; } remove { _checkOK -= value; } }

    public string passwordInputValue { get { return _passwordInput.value; } }

    public static MigrationPasswordGenerationContent Create(GameObject parent, string id)
    {
        var content = Instantiate(Resources.Load<MigrationPasswordGenerationContent>(_PREFAB_PATH));
        content._id = id;

        content.AddChildWithLocalTransform(content.gameObject, parent);
        content.SetLayer(parent.layer);

        content._Initialize();
        return content;
    }

    private void _Initialize()
    {
        _UpdateMessage();
        // A change to either field re-checks the pair, since a match depends on both.
        _passwordInput.onChange.Add(new EventDelegate(delegate { InvocationHelper.InvokeSafe(_checkOK, isEnablePassword()); }));
        _passwordConfirmInput.onChange.Add(new EventDelegate(delegate { InvocationHelper.InvokeSafe(_checkOK, isEnablePassword()); }));
    }

    public void SetMessage(string message, bool isDeviceLink)
    {
        _message1Txt.text = message;
        _passwordLabel.text = isDeviceLink ? Localize.Get("migration.devicelink_password") : Localize.Get("migration.account_migration_password");
    }

    /// <summary>
    /// Checks run in order and the first failure returns false. Both inputs must be present and
    /// neither may be empty or equal to the placeholder. The password must be at least 8
    /// characters, the two entries must be identical, and each character must pass Utility's letter
    /// or digit test. For example, "abc1234" has 7 characters and is rejected before the match
    /// check.
    /// </summary>
    private bool isEnablePassword()
    {
        if (_passwordInput == null || _passwordConfirmInput == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(_passwordInput.value))
        {
            return false;
        }

        if (string.IsNullOrEmpty(_passwordConfirmInput.value))
        {
            return false;
        }

        if (_passwordInput.value == Localize.Get(DEFAULT_PASSWORD))
        {
            return false;
        }

        if (_passwordConfirmInput.value == Localize.Get(DEFAULT_PASSWORD))
        {
            return false;
        }

        // Only the first field's length is checked; the equality test below forces the second to
        // the same length.
        if (_passwordInput.value.Length < 8)
        {
            return false;
        }

        if (_passwordInput.value != _passwordConfirmInput.value)
        {
            return false;
        }

        foreach (var s in _passwordInput.value)
        {
            if (Utility.IsAlphabet(s) == false && Utility.IsNumber(s) == false)
            {
                return false;
            }
        }

        return true;
    }

    private void _UpdateMessage()
    {
        this._userId.text = this._id;

        this._passwordInput.defaultText = Localize.Get(DEFAULT_PASSWORD);
        this._passwordConfirmInput.defaultText = Localize.Get(DEFAULT_PASSWORD);
    }
}
