/*
 * Runs the friend top screen. When the home scene enables it, it closes any open ID search window
 * and fetches the friend list from the server. It then hands the result to FriendTopContainer and
 * builds the lists at a saved scroll position. Tapping a friend or long-pressing a card moves to
 * the profile or card detail screen. Each move stores the current scroll position in a
 * FriendListParameter, so the list reopens at the same place.
 */
using Home.Card;
using Home.CardDetail;
using Home.Profile;
using Dalnomex.Api;
using Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Friend
{
    /// <summary>
    /// Carried as the return parameter of card-detail and profile transitions; scrollPosition
    /// defaults to 0, the top of the list.
    /// </summary>
    public class FriendListParameter : TalsaRa.IDisplayChangeParameter
    {
        public float scrollPosition;

        public FriendListParameter(float position = 0f)
        {
            scrollPosition = position;
        }
    }

    public class FriendTopDisplay : HomeDisplayBase
    {
        [SerializeField]
        private FriendTopContainer _container;

        /* ▼ 関数を外部注入 ▼ */

        [SerializeField]
        private DalnomexButtonBase _IDSearchBtn;

        [SerializeField]
        private IdSearchWindow _IDSearchWindowPrefab;

        private IdSearchWindow _IDSearchWindow;

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.FRIEND_TOP);

            // Starts hidden; OnHomeEnableStartCoroutine makes it visible again.
            SetActive(false);

            _IDSearchBtn.onClick = () =>
            {
                SetEnableInputAction(false);

                // The window is created under this display's object. _IDSearchWindow holds it only
                // while it is open, so the enable and disable paths can close it.
                _IDSearchWindow = PartsBase.CreateWithPrefab(gameObject, _IDSearchWindowPrefab);
                _IDSearchWindow.OnClose = () =>
                {
                    // Restores list scrolling and clears the reference, so the null checks on
                    // enable and disable skip an already closed window.
                    SetEnableInputAction(true);
                    _IDSearchWindow = null;
                };
                _IDSearchWindow.Open();
            };
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            if( _IDSearchWindow != null )
            {
                _IDSearchWindow.Close();
            }
            SetActive(true);
            // Waits for the fetch and the list build before the home scene finishes enabling the
            // display.
            yield return StartCoroutine(Initialize());
        }

        protected override void OnHomeEnableComplete()
        {
            string voice = DalnomexDataManager.GetMaster().GetSituationVoice(GameEnum.VoiceSituationType.FRIEND, null);
            TalsaRa.SoundManager.PlayAssetVoice(voice);

            // The container's setup left the lists hidden; this starts the current list's appear
            // animation.
            _container.AppearListAnimation();

            DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager);
        }

        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            if( _IDSearchWindow != null )
            {
                _IDSearchWindow.Close();
            }
            yield break;
        }

        protected override void OnHomeDisableComplete()
        {
        }

        // 他UIを開いてる時に画面を操作不能にするため
        public override void SetEnableInputAction(bool enable)
        {
            _container.ActiveListScroll(enable);
        }

        private IEnumerator _CreateFriendContents()
        {
            // The container is filled only after the connection has been yielded, so
            // FriendListInfo already holds any data the callback accepted.
            yield return StartCoroutine(_FetchFriendListAPIAndUpdate());

            _CreateFriendContainer();
        }

        private void _CreateFriendContainer()
        {
            _container.RegistOnChangeDetailBarTxt(); // 毎回必要、コントローラ作るたびに再登録
            _container.RegisterToCardDisplayEvent(ChangeToCardDisplay);
            _container.RegisterToProfileDisplayEvent(ChangeToProfileDisplay);
            float scrollPosition = 0f;
            // When the incoming parameter is a FriendListParameter, such as the returnParam set by
            // ChangeToCardDisplay or ChangeToProfileDisplay, its position is restored. Any other
            // type casts to null, and the list opens at 0.
            FriendListParameter parameter = Parameter.parameter as FriendListParameter;
            if (parameter != null)
                scrollPosition = parameter.scrollPosition;

            _container.CreateFriendListController(scrollPosition);
            _container.CreateFriendTabBar();
            // Resets the cell-click flag to false; SelectArea on the container later sets it back
            // to true.
            _container.UpdateClickCell(false);
        }

        private void ChangeToCardDisplay( UserCardInfo userCardInfo )
        {
            // Captures the scroll position before leaving, so returning to this screen can restore
            // it.
            FriendListParameter friendListParameter = new FriendListParameter( _container.ScrollPosition );

            Card.ToCardDetailParameter parameter = new ToCardDetailParameter(CardDetailModuleParameter.CreateFriendCardParam(userCardInfo));
            parameter.returnParam = friendListParameter;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, parameter);
        }

        private void ChangeToProfileDisplay( string userId )
        {
            Debug.Log("ChangeToProfileDisplay : " + userId);

            FriendListParameter friendListParameter = new FriendListParameter( _container.ScrollPosition );

            ToProfileParameter parameter = new ToProfileParameter(userId);
            parameter.returnParam = friendListParameter;
            // fromState names this screen as the origin of the profile view.
            parameter.fromState = HomeSceneManager.DisplayState.FRIEND_TOP;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.OTHER_PROFILE, parameter);
        }

        private IEnumerator Initialize()
        {
            yield return StartCoroutine(_CreateFriendContents());

            InitDisplayBaseSetting();
            InitDisplayUISetting();
        }

        private void InitDisplayBaseSetting()
        {
            backgroundType = HomeSceneManager.BackgroundType.FRIEND;
            enableHeader = true;
            enableFooter = true;
        }

        private void InitDisplayUISetting()
        {
            _IDSearchBtn.transform.position = manager.ui.GetRightBtnPosition();
        }

        private IEnumerator _FetchFriendListAPIAndUpdate()
        {
            FriendListConnection connection = new FriendListConnection(
                (FriendListResponseDto dto, FriendCountResponseDto dto2) =>
                {
                    // A null list response returns false without touching FriendListInfo.
                    if (dto == null)
                    {
                        return false;
                    }

                    _container.FriendListInfo = new Network.FriendListInfo(dto);

                    // The count response is optional; when present, its count updates the friend
                    // notification count in the home menu.
                    if( dto2 != null )
                    {
                        manager.ui.menu.UpdateNotiCount(HomeMenuController.NotiType.FRIEND, dto2.count);
                    }

                    return true;
                }
            );

            yield return connection;
        }
    }
}
