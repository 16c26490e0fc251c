/*
 * Builds an in-battle options popup around an OptionContentBattleGroup and tracks unsaved changes.
 * The group's onChange callback copies its changed flag into _isChanged and toggles the save
 * button. Closing with pending changes can ask for confirmation first. Saving runs the group's
 * save as a coroutine, then writes local settings.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Home.Option;
using UnityEngine;

public class BattleOptionWindow : DalnomexCommonWindowBase
{
    /// <summary>
    /// Alpha applied to the save button's widget: 0.3 when disabled, 1.0 when enabled.
    /// </summary>
    private const float DISABLE_ALPHA = 0.3f;
    private const float ENABLE_ALPHA = 1.0f;
    /// <summary>
    /// Reset by SaveAndClose so that the close which follows skips the confirmation prompt.
    /// </summary>
    private bool _isChanged = false;
    private DalnomexWindowButton _saveBtn;
    private UIWidget _cachedSaveWidget;
    /// <summary>
    /// Applied after anchoring, shifting the content 228 units along y.
    /// </summary>
    private static readonly Vector3 RELATIVE_POSITION = new Vector3(0f, 228f, 0f);
    private OptionContentBattleGroup _optionContentBattleGroup;

    /// <summary>
    /// Depth defaults to 200 unless the caller passes another value.
    /// </summary>
    public static BattleOptionWindow Create(GameObject parent, int depth = 200)
    {
        var window = DalnomexCommonWindowBase.Create<BattleOptionWindow>(parent);

        window.SetTitle(Localize.Get("option.in_game.battle_opt.popup.title"))
            .SetPanelDepth(depth);
        return window;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // The group must be created and initialized before SetAnchorPoint reads its baseWidget.
        var go = new GameObject("Home.Option.OptionContentBattleGroup");
        SetOptionContentBattleGroup(go);
        SetAnchorPoint();
        _optionContentBattleGroup.SetActiveBaseParts(false);
        this.AddContents(go);
        _optionContentBattleGroup.GetComponent<UIWidget>().SetAnchor(base.gameObject);
        _optionContentBattleGroup.MoveRelativePosition(RELATIVE_POSITION);

        // Must run before the onChange hook is set, because that callback dereferences _saveBtn
        // and _cachedSaveWidget.
        SetWindowButton();
        _optionContentBattleGroup.onChange = () =>
        {
            _isChanged = _optionContentBattleGroup.changed;
            _ActiveSaveButton(_isChanged);
        };
    }

    public void OpenBattleOptionWindow()
    {
        Open();
    }

    /// <summary>
    /// With changes and needChangeCheck true, shows the alert instead of closing. In every other
    /// case the window closes at once.
    /// </summary>
    public void CloseBattleOptionWindow(bool needChangeCheck)
    {
        if (_isChanged)
        {
            if (needChangeCheck)
            {
                _ShowAlertConfirmWindow();
			}
			else
			{
                Close();
			}
        }
        else
        {
            Close();
        }
    }

	private void SaveAndClose()
    {
        if(_isChanged)
        {
            // The coroutine is started before the window closes below.
            StartCoroutine(SaveData());
		}
        _isChanged = false;
        CloseBattleOptionWindow(false);
    }

    private IEnumerator SaveData()
    {
        // Waits for the group's save to finish before local settings are written.
        yield return _optionContentBattleGroup.OnSave();
        DalnomexDataManager.SaveLocalSetting();
    }

    /// <summary>
    /// Besides the visuals, this also overwrites _isChanged with the given state.
    /// </summary>
    private void _ActiveSaveButton(bool active)
    {
        if(active)
        {
            _cachedSaveWidget.alpha = ENABLE_ALPHA;
			_saveBtn.Enabled();
			_isChanged = true;
        }
        else
        {
            _cachedSaveWidget.alpha = DISABLE_ALPHA;
            _saveBtn.Disable();
            _isChanged = false;
        }
    }
	private void _ShowAlertConfirmWindow()
	{
		var window = DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject)
			.SetTitle(Localize.Get("option.change_scene_alert.title"))
			.SetMessage(Localize.Get("option.change_scene_alert.message"));

		// Cancel closes only the alert. OK closes the alert and then this window, passing false so
		// the alert is not raised again.
		window.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, window.Close)
			.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
				window.Close();
				CloseBattleOptionWindow(false);
			}).Open();
	}
    
    private void _ShowSaveCompletePopup()
    {
        // Parented to the UI root rather than to this window.
        var confirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
        confirmPopup.SetTitle(Localize.Get("option.complete.title"))
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetMessage(Localize.Get("option.complete.message"))
            .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
                confirmPopup.Close();
            });

        confirmPopup.Open();
    }

    private void SetWindowButton()
    {
        isShowCloseButton = false;
        //キャンセルボタン
        AddWindowButton(DalnomexWindowButton.ButtonSide.DOUBLE_LEFT, DalnomexWindowButton.ButtonColor.GRAY, Localize.Get("ui.popup.close"), () => 
        {
            CloseBattleOptionWindow(true);
        }, true);

        //保存ボタン
        _saveBtn = AddWindowButton(DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, DalnomexWindowButton.ButtonColor.ORANGE, Localize.Get("option.battle_option.button"), () => 
        {
            // The completion popup is shown before the save starts and before this window closes.
            _ShowSaveCompletePopup();
            SaveAndClose();
        }, true);
        _cachedSaveWidget = _saveBtn.gameObject.WeakAddComponent<UIWidget>();
        // The button starts disabled until the group reports a change.
        _ActiveSaveButton(false);
    }

    private void SetOptionContentBattleGroup(GameObject optionContentBattleGroupGO)
    {
        _optionContentBattleGroup = optionContentBattleGroupGO.AddComponent<OptionContentBattleGroup>();
        // The width of 524 is set before OnCreate and OnInitialize, and set again afterwards
        // through SetUIWidgetWidth.
        _optionContentBattleGroup.baseWidget.width = 524;
        _optionContentBattleGroup.OnCreate();
        _optionContentBattleGroup.OnInitialize();
        _optionContentBattleGroup.SetUIWidgetWidth(524);
    }

    private void SetAnchorPoint()
    {
        UIRect.AnchorPoint anchor = new UIRect.AnchorPoint();
        // The left anchor targets the group's own base widget transform.
        anchor.target = _optionContentBattleGroup.baseWidget.transform;
        _optionContentBattleGroup.SetLeftAnchorPoint(anchor);
    }

}
