/*
 * Opens a set of gifts on the server and, if the response is usable, builds a small window that
 * summarizes what was received. Initialize checks the parameters and reports ERROR at once if they
 * are invalid, with no request made. Otherwise a coroutine submits the gift ids, then either
 * reports ERROR and destroys this object, or builds the window and contents, sizes the window from
 * the contents height, reports SUCCESS with the new dresses and characters, and fires the receive
 * listener. The same response can update the home menu's gift notification count. Close fires the
 * refresh listener, OnClose and a not-busy signal to the parent GiftBoxDisplay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Home.GiftBox
{
    public class GiftReceiveWindow : TalsaRa.MonoBehaviourExtend
    {

        private event Action<bool> onChangedBusy;

        private const string PREFAB_PATH = "Prefabs/Window/GiftBox/GiftReceiveWindow";

        /// <summary>
        /// Added to the contents height for the window height, for example contents 200 gives a
        /// window 350 high.
        /// </summary>
        private const int WINDOW_HEIGHT_MARGIN = 150;

        private DalnomexCommonWindowBase _window;

        private GiftReceiveContents _contents;

        private HomeSceneManager manager { get { return GetComponentInParent<HomeSceneManager>(); } }

        /// <summary>
        /// Only one handler is kept; registering again replaces it.
        /// </summary>
        private Action _onRefreshHandler;

        private Action _onReceiveGiftHandler;

        public Action OnClose;

        private Network.GiftOpenListInfo _giftOpenListInfo;

        private GiftBoxDisplay _display { get { return this.GetComponentInParent<GiftBoxDisplay>(); } }

        private void Start()
        {
            // Hooks the parent display's SetBusy so that Close can report false to it.
            this.onChangedBusy += _display.SetBusy;
        }

        public static GiftReceiveWindow Create(GameObject parent)
        {
            GiftReceiveWindow instance = Instantiate<GiftReceiveWindow>(Resources.Load<GiftReceiveWindow>(PREFAB_PATH));
            instance.AddChildWithLocalTransform(instance.gameObject, parent);
            return instance;
        }

        public void Initialize(GiftReceiveParams giftReceivePrams)
        {
            // Empty gift ids or no callback fail the check, and the error is reported without any
            // request.
            if (!giftReceivePrams.CheckParams())
            {
                giftReceivePrams.OnReceived.InvokeSafe(new GiftReceiveResultParams(ReceiveResult.ERROR));
                return;
            }

            StartCoroutine(_Initialize(giftReceivePrams));
        }

        private IEnumerator _Initialize(GiftReceiveParams giftReceivePrams)
        {
            // Yielding the connection means _giftOpenListInfo is set (or null) before it is
            // checked below.
            yield return StartCoroutine(SubmitAndFetchGiftReceiveList(giftReceivePrams.GiftIds));

            // ERROR when the request gave no data, or when nothing was opened and there is no
            // error code; with an error code the window is still built so the notice can be shown.
            if (_giftOpenListInfo == null || (_giftOpenListInfo.GiftOpenListCount == 0 && string.IsNullOrEmpty(_giftOpenListInfo.errCode)))
            {
                giftReceivePrams.OnReceived.InvokeSafe(new GiftReceiveResultParams(ReceiveResult.ERROR));
                _DestoryWindow();
                yield break;
            }

            _CreateWindow(this.gameObject);
            _CreateContent();
            // Sizing must follow content creation, since ContentsHeight is only set by the
            // contents' Initialize.
            _window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S, _contents.ContentsHeight + WINDOW_HEIGHT_MARGIN);
            _window.SetContentsAnchor(_contents.gameObject);
            var resultParams = new GiftReceiveResultParams(ReceiveResult.SUCCESS, _giftOpenListInfo.NewDresses, _giftOpenListInfo.NewCharacters);
            // The caller's callback runs before the receive listener registered on this window.
            giftReceivePrams.OnReceived.InvokeSafe(resultParams);
            _onReceiveGiftHandler.InvokeSafe();
        }

        private void _CreateWindow(GameObject parent)
        {
            _window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
            _window.SetTitle(Localize.Get("giftbox.receive_window.title"))
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => { Close(); });
        }

        private void _CreateContent()
        {
            _contents = GiftReceiveContents.Create(_window.baseSprite.gameObject);
            _contents.Initialize(_giftOpenListInfo);
        }

        private void _DestoryWindow()
        {
            GameObject.Destroy(this.gameObject);
        }

        public IEnumerator SubmitAndFetchGiftReceiveList(List<string> giftIds)
        {
            var connection = new Network.GiftOpenConnection(giftIds,
                success: (dto, dto2) =>
                {
                    if (dto != null)
                    {
                        this._giftOpenListInfo = new Network.GiftOpenListInfo(dto: dto);
                    }
                    else
                    {
                        Debug.LogError("SubmitAndFetchGiftReceiveList failed!!");
                        this._giftOpenListInfo = null;
                        // A missing gift dto returns false and skips the notification update.
                        return false;
                    }

                    if (dto2 != null)
                    {
                        // Sets the home menu's gift badge to the count from the response.
                        this.manager.ui.menu.UpdateNotiCount(HomeMenuController.NotiType.GIFT, dto2.count);
                    }

                    return true;
                });

            yield return connection;
        }

        public void Open()
        {
            // Needs the window built by _Initialize; before that _window is unset.
            _window.Open();
        }

        public void Close()
        {
            if (_window != null)
            {
                _window.Close();
                _window.OnCloseAction = () => { _DestoryWindow(); };
            }

            // The refresh handler runs on every close, before OnClose and the not-busy signal.
            _onRefreshHandler.InvokeSafe();
            OnClose.InvokeSafe();
            onChangedBusy.InvokeSafe(false);
        }

        public void RegisterRefreshListener(Action onRefreshHandler)
        {
            _onRefreshHandler = onRefreshHandler;
        }

        public void RegisterOnReceiveGiftListener(Action onReceiveGiftHandler)
        {
            _onReceiveGiftHandler = onReceiveGiftHandler;
        }

        public class GiftReceiveParams
        {
            public GiftReceiveParams(List<string> giftIds, Action<GiftReceiveResultParams> onReceived)
            {
                // A null id list becomes an empty list, which CheckParams then rejects.
                GiftIds = giftIds ?? new List<string>();
                OnReceived = onReceived;
            }

            public List<string> GiftIds { get; private set; }

            public Action<GiftReceiveResultParams> OnReceived { get; private set; }

            public bool CheckParams()
            {
                // Both an id list with at least one id and a callback are needed.
                if (GiftIds != null && GiftIds.Count > 0 && OnReceived != null)
                {
                    return true;
                }

                Debug.Log("giftIdsとonReceivedは必須です。");
                return false;
            }
        }

        public enum ReceiveResult
        {
            ERROR,
            SUCCESS
        }
    }

    public class GiftReceiveResultParams
    {
        /// <summary>
        /// The error form fills both lists with empty read-only collections, so callers can read
        /// them without a null check.
        /// </summary>
        public GiftReceiveResultParams(GiftReceiveWindow.ReceiveResult receiveResult)
        {
            ReceiveResult = receiveResult;
            NewDresses = new List<Network.NewDressInfo>(0).AsReadOnly();
            NewCharacters = new List<string>(0).AsReadOnly();
        }

        /// <summary>
        /// Takes the lists as given, without copying them or checking them for null.
        /// </summary>
        public GiftReceiveResultParams(GiftReceiveWindow.ReceiveResult receiveResult, ReadOnlyCollection<Network.NewDressInfo> newDresses, ReadOnlyCollection<string> newCharacters)
        {
            ReceiveResult = receiveResult;
            NewDresses = newDresses;
            NewCharacters = newCharacters;
        }

        public GiftReceiveWindow.ReceiveResult ReceiveResult { get; private set; }

        public ReadOnlyCollection<Network.NewDressInfo> NewDresses { get; private set; }

        public ReadOnlyCollection<string> NewCharacters { get; private set; }
    }
}
