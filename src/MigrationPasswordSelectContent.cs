/*
 * Offers a choice between migration and device link for either the generation or the input screen,
 * with a description that follows the choice. _Initialize first fills and hides messages by screen
 * type, shifts the container for the input screen, selects Migration, and only then wires each
 * button's click to Selected. Selected is the only writer of SelectedType and updates the buttons,
 * sprites and description together. Create instantiates and initializes the prefab without a
 * parent, and height reads the attached UIWidget on each access.
 */
using UnityEngine;
using Migration;

public class MigrationPasswordSelectContent : MonoBehaviour
{
    public enum ContentType
    {
        GENERATION,
        INPUT
    }

    private const string _PREFAB_PATH = "Prefabs/Window/Migration/MigrationPasswordSelectContent";

    [SerializeField] private GameObject Container;
    [SerializeField] private UILabel messageAndApp;

    [SerializeField] private MigrationRadioButton migrationButton;
    [SerializeField] private MigrationRadioButton deviceLinkButton;

    [SerializeField] private UILabel message1;
    [SerializeField] private UILabel message2;
    [SerializeField] private UILabel message3;

    [SerializeField] private UISprite migrationImg;
    [SerializeField] private UISprite deviceLinkImg;

    private string ACTIVE_SPRITE = "base_list";
    private string INACTIVE_SPRITE = "base_check_off";

    private string MIGRATION_DESCRIPTION_KEY = "migration.generate_select_window.message1A";
    private string DEVICELINK_DESCRIPTION_KEY = "migration.generate_select_window.message1B";

    private const int PC_HEIGHT = -40;
    private const int INPUT_HEIGHT = -35;

    public int height { get { return GetComponent<UIWidget>().height; } }
    public MIGRATION_SELECT_TYPE SelectedType { get; private set; }

    public static MigrationPasswordSelectContent Create(GameObject parent, ContentType contentType)
    {
        var content = Instantiate(Resources.Load<MigrationPasswordSelectContent>(_PREFAB_PATH));

        content._Initialize(contentType);
        return content;
    }

    public void _Initialize(ContentType contentType)
    {
        _UpdateMessage(contentType);
        // For INPUT the container's y moves by INPUT_HEIGHT, so a y of 100 becomes 65; GENERATION
        // keeps its position. The shift adds to the current value, so a second call would move the
        // container again.
        Container.transform.localPosition = new Vector3(Container.transform.localPosition.x, Container.transform.localPosition.y + (contentType != ContentType.INPUT ? 0 : INPUT_HEIGHT), Container.transform.localPosition.z);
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

    /// <summary>
    /// messageAndApp is always hidden, and the input screen also hides message2 and message3. The
    /// message1 text set here is replaced by Selected right after.
    /// </summary>
    private void _UpdateMessage(ContentType contentType)
    {
        message1.text = Localize.Get(MIGRATION_DESCRIPTION_KEY);
        messageAndApp.gameObject.SetActive(false);

        if (contentType == ContentType.INPUT)
        {
            message2.gameObject.SetActive(false);
            message3.gameObject.SetActive(false);
        }
    }

    private void Selected(MIGRATION_SELECT_TYPE type)
    {
        SelectedType = type;

        migrationButton.SetStatus(SelectedType == MIGRATION_SELECT_TYPE.Migration);
        deviceLinkButton.SetStatus(SelectedType == MIGRATION_SELECT_TYPE.DeviceLink);

        migrationImg.spriteName = SelectedType == MIGRATION_SELECT_TYPE.Migration ? ACTIVE_SPRITE : INACTIVE_SPRITE;
        deviceLinkImg.spriteName = SelectedType == MIGRATION_SELECT_TYPE.DeviceLink ? ACTIVE_SPRITE : INACTIVE_SPRITE;

        // The description follows the selection: Migration uses key message1A and DeviceLink uses
        // key message1B.
        message1.text = Localize.Get(SelectedType == MIGRATION_SELECT_TYPE.Migration ? MIGRATION_DESCRIPTION_KEY : DEVICELINK_DESCRIPTION_KEY);
    }
}
