/*
 * Shows the result of an ID search for a single friend. Each time the display is enabled, it reads
 * the searched friend from the transition parameter. If that is missing, it logs an error and
 * switches to the friend top screen. Otherwise it waits a frame, then sets the friend background
 * with header and footer and places the ID search button at the manager's right-button position.
 * Finally it builds the result container, whose card and profile taps switch to card detail or
 * another user's profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Home.CardDetail;
using Dalnomex.Api;
using Network;
using UnityEngine;
using InvokeExtension = TalsaRa.InvokeExtension;

namespace Home.Friend
{
    /// <summary>
    /// ID search result screen; needs a ToFriendSearchResultDisplayParameter and goes back to the
    /// friend top screen without one.
    /// </summary>
    public class FriendSearchResultDisplay : HomeDisplayBase
    {
        [SerializeField] private FriendSearchResultContainer _container = null;
        [SerializeField] private DalnomexButtonBase _IDSearchBtn = null;
        [SerializeField] private IdSearchWindow _IDSearchWindowPrefab = null;

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.FRIEND_SEARCH_RESULT);
            SetActive(false);
            _IDSearchBtn.onClick = () =>
            {
                // Each tap creates a new search window under this display.
                var w = PartsBase.CreateWithPrefab<IdSearchWindow>(gameObject, _IDSearchWindowPrefab);
                w.Open();
            };
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            // Activated before the parameter check, so the display is already active even on the
            // path that switches away at once.
            SetActive(true);
            var searchedFriendInfo = _FindRequiredParam();
            if (searchedFriendInfo == null)
            {
                Debug.LogError("not found searchedFriendInfo");
                // The yield break keeps Initialize and container creation from running with a null
                // friend.
                ChangeToFriendTopDisplay();
                yield break;
            }
            // Waits one frame before layout; the button position below depends on the manager UI.
            yield return 0;

            Initialize();
            _CreateFriendContainer(searchedFriendInfo);
        }

        protected override void OnHomeEnableComplete()
        {
        }

        protected override void OnHomeDisableComplete()
        {
            _DestroyContents();
        }

        void Initialize()
        {
            InitDisplayBaseSetting();
            InitDisplayUISetting();
        }


        void InitDisplayBaseSetting()
        {
            // These flags are set again on every enable, not only once in OnStart.
            backgroundType = HomeSceneManager.BackgroundType.FRIEND;
            enableHeader = true;
            enableFooter = true;
        }

        void InitDisplayUISetting()
        {
            // Read after the one-frame wait, so the position comes from the manager UI as laid out
            // on this frame.
            _IDSearchBtn.transform.position = manager.ui.GetRightBtnPosition();
        }



        /// <summary>
        /// 必須パラメータの取得
        /// </summary>
        /// <returns></returns>
        IFriendInfo _FindRequiredParam()
        {
            // A parameter of any other type, or none, becomes null through the as cast, and the
            // caller treats that as the missing-friend case.
            var param = Parameter.parameter as ToFriendSearchResultDisplayParameter;
            if (param != null)
            {
                Debug.Log("FriendDisplayParameter : " + param.searchedFriendInfo);
                return param.searchedFriendInfo;
            }
            Debug.LogError("not found searchFriendInfo");
            return null;
        }

        /// <summary>
        /// フレンドコンテナの生成
        /// </summary>
        void _CreateFriendContainer(IFriendInfo searchedFriendInfo)
        {
            // Handlers are registered before the container is built, so taps on the new cells are
            // routed.
            _container.RegisterToCardDisplayEvent(ChangeToCardDisplay);
            _container.RegisterToProfileDisplayEvent(ChangeToProfileDisplay);
            _container.CreateFriendSearchResultContainer(searchedFriendInfo);
        }

        void _DestroyContents()
        {
            _DestroyContainer();
        }
        void _DestroyContainer()
        {

        }

        void ChangeToCardDisplay(Network.UserCardInfo userCardInfo)
        {
            // The detail screen is opened in friend-card mode, built from the card info the
            // container passed up.
            var cardDetailModuleParameter = CardDetailModuleParameter.CreateFriendCardParam(userCardInfo);
            var param = new Card.ToCardDetailParameter(cardDetailModuleParameter);
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DETAIL, param);
        }

        void ChangeToProfileDisplay(string userId)
        {
            Debug.Log("ChangeToProfileDisplay : " + userId);
            // The user id comes straight from the tapped cell and is not checked here.
            var param = new Profile.ToProfileParameter(userId);
            // The profile screen is told it came from the friend top, not from this search result.
            param.fromState = HomeSceneManager.DisplayState.FRIEND_TOP;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.OTHER_PROFILE, param);
        }

        void ChangeToFriendTopDisplay()
        {
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.FRIEND_TOP);
        }

        /// <summary>
        /// Returning false when dto is null leaves onComplete uncalled.
        /// </summary>
        IEnumerator _FetchUserCard(UserCardKeyInfo userCardKeyInfo, Action<Network.UserCardInfo> onComplete)
        {
            // The connection is keyed by both the owner's user id and the card id; on success
            // onComplete receives a new UserCardInfo built from the dto, called through
            // InvokeSafe.
            var connection = new CardGetConnection(userCardKeyInfo.userId, userCardKeyInfo.userCardId,
                (dto) =>
                {
                    if (dto == null)
                    {
                        return false;
                    }
                    InvokeExtension.InvocationHelper.InvokeSafe(onComplete, new UserCardInfo(dto));
                    return true;
                }
            );
            yield return connection;
        }

    }

    public class ToFriendSearchResultDisplayParameter : IDisplayChangeParameter
    {

        #region 必ず使うパラメータ

        /// <summary>
        /// The private setter fixes the friend at construction; a null value is accepted here and
        /// handled by the display returning to the friend top.
        /// </summary>
        public IFriendInfo searchedFriendInfo { get; private set; }

        #endregion

        public ToFriendSearchResultDisplayParameter(IFriendInfo searchInfo)
        {
            searchedFriendInfo = searchInfo;
        }
    }
}
