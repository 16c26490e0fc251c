/*
 * Offers a choice between migration and device link using two radio buttons and two matching
 * sprites. _Initialize selects Migration first, then wires each button's click to Selected with
 * its own type. Selected is the only writer of SelectedType and keeps both buttons and both images
 * in step with it. Create instantiates the prefab and initializes it without attaching it to a
 * parent.
 */
using UnityEngine;
using Migration;

public class MigrationPasswordInputSelectContent : MonoBehaviour
{
    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationPasswordInputSelectContent";

    [SerializeField] private MigrationRadioButton migrationButton;
    [SerializeField] private MigrationRadioButton deviceLinkButton;

    [SerializeField] private UISprite migrationImg;
    [SerializeField] private UISprite deviceLinkImg;
    [SerializeField] private UILabel message1;

    private string ACTIVE_SPRITE = "base_list";
    private string INACTIVE_SPRITE = "base_check_off";

    public MIGRATION_SELECT_TYPE SelectedType { get; private set; }

    public static MigrationPasswordInputSelectContent Create(GameObject parent)
    {
        var content = Instantiate(Resources.Load<MigrationPasswordInputSelectContent>(_PREFAB_PATH));

        content._Initialize();
        return content;
    }

    public void _Initialize()
    {
        _UpdateMessage();
        Selected(MIGRATION_SELECT_TYPE.Migration);

        migrationButton.Initialize(MIGRATION_SELECT_TYPE.Migration, "migration.migration_select_button", delegate
        {
            Selected(MIGRATION_SELECT_TYPE.Migration);
        });

        deviceLinkButton.Initialize(MIGRATION_SELECT_TYPE.DeviceLink, "migration.devicelink_select_button", delegate
        {
            Selected(MIGRATION_SELECT_TYPE.DeviceLink);
        });
    }

    private void _UpdateMessage()
    {
        message1.text = Localize.Get("migration.password_input_select.window.message");
    }

    /// <summary>
    /// Exactly one option is on after each call. For example, choosing DeviceLink turns the
    /// migration button off and the device link button on, and sets the images to base_check_off
    /// and base_list.
    /// </summary>
    private void Selected(MIGRATION_SELECT_TYPE type)
    {
        SelectedType = type;

        migrationButton.SetStatus(SelectedType == MIGRATION_SELECT_TYPE.Migration);
        deviceLinkButton.SetStatus(SelectedType == MIGRATION_SELECT_TYPE.DeviceLink);

        migrationImg.spriteName = SelectedType == MIGRATION_SELECT_TYPE.Migration ? ACTIVE_SPRITE : INACTIVE_SPRITE;
        deviceLinkImg.spriteName = SelectedType == MIGRATION_SELECT_TYPE.DeviceLink ? ACTIVE_SPRITE : INACTIVE_SPRITE;
    }
}
