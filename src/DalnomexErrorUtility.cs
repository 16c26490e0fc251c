/*
 * Shows error popups that send the player back to the title scene. Every button callback here
 * leads to ReturnToTitleScene. That method stops and unloads background music, resets the camera
 * and input callbacks, then starts a black fade. When the fade fires its divideAction, it requests
 * the title scene. The contact variant closes the error window and opens ContractWindow, handing
 * it a callback that rebuilds the same error window. This lets the player come back to the choice
 * after contacting.
 */
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using System;
using System.IO;

public class DalnomexErrorUtility
{
    public static void ReturnToTitleScene(string title, string message)
    {
        DalnomexCommonWindowBase popup = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());

        popup
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetTitle(title)
            .SetMessage(message)
            .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
            {
                // The scene change starts before the popup closes, inside the same OK callback.
                ReturnToTitleScene();
                popup.Close();
            });

        popup.Open();
    }

    public static void CreateBackTitleWindowWithContactButton(string title, string message)
    {
        var window = CreateWindowBase(title, message);

        // The two buttons sit on opposite sides: back-to-title on the right and contact on the
        // left.
        window.AddButton(CreateBackTitleButton(window, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT));
        window.AddButton(CreateContactButton(window, DalnomexWindowButton.ButtonSide.DOUBLE_LEFT, title, message));

        window.Open();
    }

    public static void ReturnToTitleScene(Action callback = null)
    {
        // StopBGM is called only when music is playing, but every loaded BGM file is unloaded
        // either way.
        if (SoundManager.IsPlayBGM())
        {
            SoundManager.StopBGM();
        }

        SoundManager.UnLoadAllBGMFile();

        GameCameraController.Instance.EnableMainCamera(true);
        InputManager.Instance.ResetFlickCallback();
        // Input callbacks are cleared so that handlers registered by the scene being left stop
        // firing during the transition.
        InputManager.Instance.onSwipeCallback = null;

        var fade = CommonFadePanel.Create(ScreenManager.GetUIRootObject(), 3500, 0.3f, 0.3f, 1.0f);

        fade.panelColor = Color.black;
        // The scene request waits until the fade calls divideAction rather than starting at once.
        fade.divideAction = () =>
        {
            // The fade is paused at this point before the title scene is requested.
            fade.Pause();

            SceneManager.RequestScene(ProjectScene.TitleScene, new SceneChangeParms().OnComplete(() =>
            {
                // The callback defaults to null, so it is invoked through InvokeSafe.
                callback.InvokeSafe();
            }));
        };
    }

    /// <summary>
    /// 日付が不正に変更されていないかを判定
    /// </summary>
    public static bool TryCheckChangeDate()
    {
        // When the time check reports a change, the player gets a popup whose only button returns
        // to the title.
        if (DalnomexDataManager.GetTimeInfo().CheckChangeDate())
        {
            DalnomexCommonWindowBase popup = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());

            popup
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetMessage(Localize.Get("date_check.message"))
                .SetTitle(Localize.Get("date_check.title"))
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                {
                    ReturnToTitleScene();
                    popup.Close();
                });

            popup.Open();

            // False tells the caller the date check failed and a return to the title is already
            // offered.
            return false;
        }

        return true;
    }

    private static DalnomexCommonWindowBase CreateWindowBase(string title, string message)
    {
        var window = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());

        // With the close button hidden, the window can only be left through the buttons added to
        // it.
        window.isShowCloseButton = false;

        window
            .SetWindowSize(DalnomexCommonWindowBase.WINDOW_S_WIDTH, DalnomexCommonWindowBase.WINDOW_S_MIN_HEIGHT)
            .SetTitle(title)
            .SetMessage(message)
            ;

        // The window is given panel depth 3000.
        window.SetPanelDepth(3000);

        return window;
    }

    private static DalnomexButtonBase CreateBackTitleButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide side)
    {
        var button = CreateButton(window, DalnomexWindowButton.ButtonColor.ORANGE);

        button.Setup(window.baseSprite.cachedTransform, side, Localize.Get("ui.popup.back_title"), () =>
        {
            BackTitle();
            window.Close();
        });

        return button;
    }

    private static DalnomexButtonBase CreateContactButton(
        DalnomexCommonWindowBase window,
        DalnomexWindowButton.ButtonSide side,
        string backWindowTitle, string backWindowMessage)
    {
        var button = CreateButton(window, DalnomexWindowButton.ButtonColor.CYAN);

        button.Setup(window.baseSprite.cachedTransform, side, Localize.Get("ui.popup.contact"), () =>
        {
            // The original title and message are passed on so the contact window can later reopen
            // this error window.
            OpenContactWindow(window, backWindowTitle, backWindowMessage);
            window.Close();
        });

        return button;
    }

    private static DalnomexWindowButton CreateButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonColor color)
    {
        var button = CreateButton(window);

        button.SetButtonColor(color);

        // Each button is bound to the Android back key at the window's popup depth.
        DalnomexKeyBinding.AddAndroidBackKeyBinding(button.gameObject, window.popupDepth);

        return button;
    }

    private static DalnomexWindowButton CreateButton(DalnomexCommonWindowBase window)
    {
        return DalnomexWindowButton.CreateWindowButton(window.gameObject);
    }

    protected static void BackTitle()
    {
        ReturnToTitleScene();
    }

    protected static void OpenContactWindow(DalnomexCommonWindowBase window, string backWindowTitle, string backWindowMessage)
    {
        // Going back from the contact window builds a new error window, since the original one was
        // closed when contact was pressed.
        ContractWindow.OpenWindow(NGUITools.GetRoot(window.gameObject),
            () => { CreateBackTitleWindowWithContactButton(backWindowTitle, backWindowMessage); },
            GameDefine.PAYMENT_SETTLEMENT_URL);
    }
}
