/*
 * Runs a singleton kept alive across scene loads that shows message windows. The window is placed
 * under a scene root found by the name "UI Root" or, failing that, "UI Root(2D)". When neither
 * root exists, the button variants call their action straight away. OpenSwitchMsgWindow reports an
 * account switch with one of these windows. GetAPPReviewStat polls a page as a coroutine and
 * retries until a request succeeds.
 */
using UnityEngine;

using System;
using System.Collections;

using TalsaRa;
using GalleTec;

public class GalletecManager : MonoBehaviourExtendSingleton<GalletecManager>
{
    /// <summary>
    /// This is the OK action after a successful account switch.
    /// </summary>
    public void SwitchToCommonScene()
    {
        SceneManager.RequestScene(ProjectScene.CommonScene);
    }

    public void OpenMsgWindowWithButton(string message, Action ButtonFunction)
    {
        GameObject _UIRoot_GameObject;

        bool _isFindSceneRootGameObject = true;
        // GameObject.Find only returns active objects, so an inactive root counts as missing.
        if ((_UIRoot_GameObject = GameObject.Find("UI Root")) == null)
        {
            if ((_UIRoot_GameObject = GameObject.Find("UI Root(2D)")) == null)
            {
                _isFindSceneRootGameObject = false;
            }
        }
        if (_isFindSceneRootGameObject)
        {
            DalnomexCommonWindowBase _commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(_UIRoot_GameObject);
            // Each fluent setter returns the window typed by its generic argument, so the calls
            // chain. This window is small, uses a localized title and has one OK button that runs
            // ButtonFunction.
            _commonWindow.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S).SetTitle<DalnomexCommonWindowBase>(Localize.Get("date_check.title")).SetMessage<DalnomexCommonWindowBase>(message)
                .AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, ButtonFunction).Open();
        }
        else
        {
            // Without a root no window can open, so the action runs at once and the caller's flow
            // still continues.
            ButtonFunction();
        }
    }

    /// <summary>
    /// The same flow as the overload above, except the title and size come from the caller.
    /// </summary>
    public void OpenMsgWindowWithButton(string message, string title, DalnomexCommonWindowBase.WindowSize size, Action ButtonFunction)
    {
        GameObject _UIRoot_GameObject;

        bool _isFindSceneRootGameObject = true;
        if ((_UIRoot_GameObject = GameObject.Find("UI Root")) == null)
        {
            if ((_UIRoot_GameObject = GameObject.Find("UI Root(2D)")) == null)
            {
                _isFindSceneRootGameObject = false;
            }
        }
        if (_isFindSceneRootGameObject)
        {
            DalnomexCommonWindowBase _commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(_UIRoot_GameObject);
            _commonWindow.SetWindowSize<DalnomexCommonWindowBase>(size).SetTitle<DalnomexCommonWindowBase>(title).SetMessage<DalnomexCommonWindowBase>(message)
               .AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, ButtonFunction).Open();
        }
        else
        {
            ButtonFunction();
        }
    }

    /// <summary>
    /// No button is added. _gameobject is used only when neither root is found, and by default null
    /// is passed on to CreateCommonWindow.
    /// </summary>
    public void OpenMsgWindowWithNoButton(string message, GameObject _gameobject = null)
    {
        GameObject _UIRoot_GameObject;

        bool _isFindSceneRootGameObject = true;

        if ((_UIRoot_GameObject = GameObject.Find("UI Root")) == null)
        {
            if ((_UIRoot_GameObject = GameObject.Find("UI Root(2D)")) == null)
            {
                _isFindSceneRootGameObject = false;
            }
        }
        if (_isFindSceneRootGameObject)
        {
            DalnomexCommonWindowBase _commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(_UIRoot_GameObject);
            _commonWindow.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S).SetTitle<DalnomexCommonWindowBase>(Localize.Get("error_fatal.title")).SetMessage<DalnomexCommonWindowBase>(message).Open();
        }
        else
        {
            DalnomexCommonWindowBase _commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(_gameobject);
            _commonWindow.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S).SetTitle<DalnomexCommonWindowBase>(Localize.Get("error_fatal.title")).SetMessage<DalnomexCommonWindowBase>(message).Open();
        }
    }
    /// <summary>
    /// userData is ignored. On failure, the window shows the error text from GetWebLoginInfo.
    /// </summary>
    public void OpenSwitchMsgWindow(bool isSuccess, System.Object userData)
    {
        if (isSuccess)
        {
            OpenMsgWindowWithButton("切換帳號成功，請重啟遊戲", SwitchToCommonScene);
        }
        else
        {
            GalleTec.API.WebLoginInfo result = GalleTec.API.GetWebLoginInfo();
            OpenMsgWindowWithNoButton(result.error, null);
        }
    }

    public void RegisteriOSSwitchCallback()
    {
    }

    protected override void OnAwake()
    {
        // Because the object survives scene loads, coroutines running on it continue through
        // SwitchToCommonScene.
        DontDestroyOnLoad(gameObject);
    }


    private const float RetryDelaySeconds = 5f;

    /// <summary>
    /// Passes true only when the response body is exactly "true". A failed request retries after
    /// RetryDelaySeconds.
    /// </summary>
    public IEnumerator GetAPPReviewStat(Action<Boolean> callback)
    {
        string url = "http://game.example/page/redeem_btn";
        WWW www = new WWW(url);
        // The coroutine suspends here until the request finishes.
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // With a null callback a successful response is discarded and no retry happens.
            if (callback != null)
            {
                // The comparison is exact: "True" or "true\n" gives false.
                Boolean thisflag = www.data.Equals("true");
                callback(thisflag);                
            }
        }
        else
        {
            // After the 5 second wait, a fresh coroutine repeats the request on this object. It
            // keeps repeating until a request succeeds, so the callback fires at most once.
            yield return new WaitForSeconds(RetryDelaySeconds);
            StartCoroutine(GetAPPReviewStat(callback));
        }
    }
}
