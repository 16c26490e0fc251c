/*
 * Dialog that asks for a birth year and month, sends them to the server and reports the outcome
 * through OnCloseWindow. Submit turns the two inputs into a date, moves it to the first day of the
 * next month and starts a coroutine that waits on UserChangeBirthDayConnection. Buttons are
 * disabled while an action runs and come back only when the invalid-birthday popup closes, so a
 * failed parse or request leaves the dialog open for another try. rootObj keeps the parent given
 * to Create, so that popup opens under the same parent.
 */
using Dalnomex.Api;
using Network;
using System;
using System.Collections;
using UnityEngine;

public class InputBirthdayWindow : DalnomexCommonWindowBase
{
	//--------------------------------------------------
	// 初期化 / 終了

    public UnityEngine.GameObject rootObj
    {
        get;
        set;
    }

    InputBirthdayContent _content;

    public Action<bool> OnCloseWindow { get; set; }

    public static InputBirthdayWindow Create(GameObject parent)
    {
        var window = Create<InputBirthdayWindow>(parent);
        window.rootObj = parent;
        return window;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        _content = InputBirthdayContent.Create(gameObject);

        // Medium size with a height of 610. Cancel reports false, and OK starts validation.
        this.SetWindowSize(WindowSize.SIZE_M, 610)
            .SetTitle(Localize.Get("shop.check_birthday.title"))
            .AddButton(ButtonType.DOUBLE_CANCEL, _OnClickCancel)
            .AddButton(ButtonType.DOUBLE_OK, _OnClickSubmit)
            .SetContentsAnchor(_content.gameObject);
    }

    //--------------------------------------------------
    // 表示ウィンドウの切り替え

    void _CloseWindow(bool isSuccess)
    {
        // The listener runs before Close is called, so it learns the result first.
        if (OnCloseWindow != null)
        {
            OnCloseWindow(isSuccess);
        }
        Close();
    }

    //--------------------------------------------------
    // 通信

    void _OnClickCancel()
    {
        // Disabling the buttons first stops a second click while the window closes.
        ButtonEnabled = false;
        _CloseWindow(false);
    }

    void _OnClickSubmit()
    {
        ButtonEnabled = false;

        DateTime checkDay;
        // Year Y and month M become "Y-M-1", parsed with the current culture's rules. An empty or
        // non-numeric field, or a month outside 1 to 12, fails the parse and shows the error
        // popup.
        string source = string.Format("{0}-{1}-{2}", _content.Year, _content.Month, "1");
        if (DateTime.TryParse(source, out checkDay) == false)
        {
            _OpenInvalidBirthdayPopup(() => ButtonEnabled = true);
            return;
        }
        else
        {
            // ユーザー入力の生年月の翌月1日を誕生日の上限日とする
            var _nextMonthDay = checkDay.AddMonths(1);
            // AddMonths rolls December into January of the following year.
            StartCoroutine(_UpdateBirthday(_nextMonthDay));
        }
    }

    IEnumerator _UpdateBirthday(DateTime birthDay)
    {
        UserChangeBirthDayConnection connection = null;

        // The server receives the limit date as yyyy-MM-dd. The first callback accepts any
        // non-null response. The second shows the error popup and runs the connection's callback
        // only after that popup closes.
        yield return connection = new UserChangeBirthDayConnection(birthDay.ToString("yyyy-MM-dd"),
        (UserChangeBirthdayResponseDto dto) =>
        {
            if (dto == null) return false;
            return true;
        },
        (Action callback) =>
        {
            _OpenInvalidBirthdayPopup(() =>
            {
                ButtonEnabled = true;
                if (callback != null) callback();
            });
        });

        // On failure the dialog stays open, and its buttons return through the error popup's close
        // action.
        if (connection.IsSuccess == false)
        {
            yield break;
        }

        _CloseWindow(true);
    }

    void _OpenInvalidBirthdayPopup( Action onClose = null )
    {
        var window = CreateCommonWindow(rootObj);
        if( onClose != null )
            window.OnCloseAction = onClose;

        window
            .SetWindowSize( WindowSize.SIZE_M )
            .SetTitle( Localize.Get( "shop.error_birthday.title" ) )
            .SetMessage( Localize.Get( "shop.error_birthday.message" ) )
            .Open();
    }
}
