/*
 * Shows the result of a friend ID search as a one-entry list. CreateFriendSearchResultContainer
 * loads that entry into the list controller and links it to the detail bar. It then sets up the
 * list modules, resets the scroll and shows the list. Tapping the cell passes the user id to a
 * registered profile callback, and long-pressing a thumbnail passes the card to a registered card
 * callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Friend
{
    public class FriendSearchResultContainer : ContentsBase
    {
        [SerializeField] SearchResultListController _searchResultListController = null;
        [SerializeField] FriendTabBar _friendTabBar = null;
        [SerializeField] FriendDetailBar _friendDetailBar = null;

        /// <summary>
        /// フレンドの検索情報から、フレンドコンテナを生成する
        /// </summary>
        /// <param name="searchedFriendInfo"></param>
        public void CreateFriendSearchResultContainer(IFriendInfo searchedFriendInfo)
        {
            // The single search hit is wrapped in a list, because the controller takes a list.
            List<IFriendInfo> info = new List<IFriendInfo> { searchedFriendInfo };
            _searchResultListController.UpdateFriendListInfo(info);
            // Registered before _UpdateController, which calls ChangeDetailBarTitle, so that
            // refresh reaches the detail bar.
            _RegistOnChangeDetailBarTxt(_friendDetailBar.UpdateDetailTxt);
            _UpdateController();

            _searchResultListController.ShowList(); 
        }

        private void _RegistOnChangeDetailBarTxt(Action<string, string> onChangeDetailBar)
        {
            _searchResultListController.RegistOnChangeDetailBarTitle(onChangeDetailBar);
        }

        private void _UpdateController()
        {
            _SetupModule();
            // The modules are set up first, then the scroll is reset and the detail bar title is
            // refreshed.
            _searchResultListController.ResetScroll();
            _searchResultListController.ChangeDetailBarTitle();
        }

        private void _SetupModule()
        {
            _searchResultListController.SetDragArea();
            // Cell handlers are attached before SetModules runs.
            _searchResultListController.InitRealCell(OnClickCell, OnLongPressThumb);
            _searchResultListController.SetModules();
        }

        private void OnClickCell(ListRealCellBase cell)
        {
            // VirtualIndex maps the tapped cell back to its entry in the friend list.
            var info = _searchResultListController.GetFriendInfoByIndex(cell.VirtualIndex);
            var selectedUserId = info.friendUser.userId;
            // With no profile callback registered, a tap only plays the sound.
            _changeToProfileDisplayAction?.Invoke(selectedUserId);

            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
        }


        /// <summary>
        /// サムネイル長押しイベント
        /// カードのIDが登録
        /// </summary>
        /// <param name="userCardInfo"></param>
        private void OnLongPressThumb(UserCardInfo userCardInfo)
        {
            Debug.Log("userCardInfo.id : " + userCardInfo.id + " userCardKeyInfo.cardId : " + userCardInfo.cardId);
            // With no card callback registered, the long press only logs.
            _changeToCardDisplayAction?.Invoke(userCardInfo);
        }
        

        /// <summary>
        /// Assigned by RegisterToCardDisplayEvent, where each registration replaces the previous
        /// one.
        /// </summary>
        System.Action<Network.UserCardInfo> _changeToCardDisplayAction;
        /// <summary>
        /// Displayの遷移用イベント登録
        /// </summary>
        /// <param name="ChangeToCardDisplayEvent"></param>
        public void RegisterToCardDisplayEvent(Action<UserCardInfo> ChangeToCardDisplayEvent)
        {
            _changeToCardDisplayAction = ChangeToCardDisplayEvent;
        }
        /// <summary>
        /// プロフィールへ遷移イベントの登録
        /// </summary>
        System.Action<string> _changeToProfileDisplayAction;
        public void RegisterToProfileDisplayEvent(Action<string> ChangeToProfileDisplayEvent)
        {
            _changeToProfileDisplayAction = ChangeToProfileDisplayEvent;
        }
    }
}
