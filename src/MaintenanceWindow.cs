/*
 * Builds and owns a modal maintenance notice. A new GameObject under the UI root carries this
 * component, a common window created on it, and a MaintenanceContent as the body. Each button runs
 * its optional callback and then calls Close. Close closes the window, clears both references and
 * destroys the host, so Open does nothing after Close.
 */
using UnityEngine;
using TalsaRa;

public class MaintenanceWindow : MonoBehaviourExtend
{
    private DalnomexCommonWindowBase _window;
    private MaintenanceContent _content;

    public MaintenanceWindow()
    {
    }

    /// <summary>
    /// メンテナンスウィンドウを作成する.
    /// </summary>
    /// <param name="info">メンテナンス情報.</param>
    /// <param name="onTitleDisplay">タイトルへボタンCallback</param>
    /// <param name="onOfficialWebsite">公式ホームページへボタンCallback</param>
    public static MaintenanceWindow Create(Network.DalnomexConnectionError.MaintenanceInfo info, System.Action onTitleDisplay = null, System.Action onOfficialWebsite = null)
    {
        GameObject root = ScreenManager.GetUIRootObject();

        // レイアウトの元となるGameObject
        GameObject obj = new GameObject(typeof(MaintenanceWindow).Name);
        MaintenanceWindow mwin = obj.AddComponent<MaintenanceWindow>();
        mwin.AddChildWithLocalTransform(obj, root);
        mwin.SetLayer(root.layer);

        mwin._window = DalnomexCommonWindowBase.CreateCommonWindow(obj);
        mwin._content = MaintenanceContent.Create(mwin._window.baseSprite.gameObject, info);
        // With the close button hidden, the two buttons added below are the only way out built
        // here.
        mwin._window.isShowCloseButton = false;
        mwin._window.SetPanelDepth(3000);

        mwin._window
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
            .SetTitle(Localize.Get("maintenance.normal.title"))
            .SetContentsAnchor(mwin._content.gameObject)
            .AddButton(mwin._CreateButton(mwin._window, DalnomexWindowButton.ButtonSide.DOUBLE_LEFT, Localize.Get("maintenance.normal.left.button.name"), ()=> {
                if (onTitleDisplay != null)
                {
                    onTitleDisplay();
                }
                mwin.Close();
            }))
            .AddButton(mwin._CreateButton(mwin._window, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, Localize.Get("maintenance.normal.right.button.name"), ()=> {
                if (onOfficialWebsite != null)
                {
                    onOfficialWebsite();
                }
                // The official site opens after the optional callback, whether or not one was
                // given.
                string url = GameDefine.OfficialSiteURL;
                Application.OpenURL(url);
                mwin.Close();
            }));

        return mwin;
    }

    /// <summary>
    /// ボタンの作成.
    /// </summary>
    /// <param name="window">親になるもの.</param>
    /// <param name="pos">ボタンの位置.</param>
    /// <param name="btnName">ボタン名.</param>
    /// <param name="callback">コールバック.</param>
    /// <returns>作成したボタン.</returns>
    private DalnomexWindowButton _CreateButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide pos, string btnName, System.Action callback = null)
    {
        // Each button is cyan and is set up on the window's base sprite transform at the given
        // side, with the callback passed through.
        DalnomexWindowButton button = DalnomexWindowButton.CreateWindowButton(window.gameObject);
        button.SetButtonColor(DalnomexWindowButton.ButtonColor.CYAN);
        button.Setup(window.baseSprite.cachedTransform, pos, btnName, callback);

        return button;
    }

    /// <summary>
    /// ウィンドウを開く
    /// </summary>
    public void Open()
    {
        if (_window != null)
        {
            _window.Open();
        }
    }

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    public void Close()
    {
        if (_window != null)
        {
            _window.Close();
        }
        // The references are cleared even when _window was already null, so calling Close again
        // only retries the destroy.
        _window = null;
        _content = null;

        if (gameObjectSafe != null)
        {
            GameObject.Destroy(gameObjectSafe);
        }
    }
}
