/*
 * Drives the friend screen's follow and follower lists. Each list is a FriendListBaseController
 * kept in a dictionary keyed by FriendControllerType, and the selected type decides which one
 * CurrentFriendController returns. The owning display first sets FriendListInfo and registers its
 * callbacks, then calls CreateFriendListController. That call pushes the data into both
 * controllers, wires their cells to this class's click and long-press handlers, and scrolls the
 * current list. Tab presses run SwitchFriendController as a coroutine unless the same tab is
 * chosen or a list has reported itself non-interactive through IsBusy.
 */
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Friend
{
    public class FriendTopContainer : ContentsBase
    {
        /// <summary>
        // シーンに設置したタブの管理クラス
        /// </summary>
        public enum FriendControllerType
        {
            /// <summary>
            /// Only Follow and Follower get dictionary entries in Start; FriendSearch has none, so
            /// lookups for it yield null.
            /// </summary>
            Follow = 0,
            Follower = 1,
            FriendSearch = 2,
        }

        [SerializeField]
        private FriendTabBar _friendTabBar;

        [SerializeField]
        private FriendDetailBar _friendDetailBar;

        /* ▼ 外部登録系 ▼ */
        [SerializeField]
        private FriendListBaseController _followListController;

        [SerializeField]
        private FriendListBaseController _followerListController;

        // 現在選択中のTypeを管理しておく
        FriendControllerType _currentControllerType;

        /// <summary>
        /// 特定の文字列を別表示へ渡すためのActionたち
        /// </summary>
        private Action<UserCardInfo> _changeToCardDisplayAction;
        private Action<string> _changeToProfileDisplayAction;

        // 現在操作中のコントローラーへの参照を保持する
        private FriendListBaseController CurrentFriendController
        {
            // TryGetValue leaves the out value null when the selected type has no entry, so
            // callers get null rather than an exception.
            get
            {
                FriendListBaseController friendController = null;
                _friendListConroller.TryGetValue(_currentControllerType, out friendController);
                return friendController;
            }
        }

        /// <summary>
        /// Set from every controller's OnInteractiveState event as the inverse of the reported
        /// state; the latest event from either list wins.
        /// </summary>
        public bool IsBusy { get; private set; }

        Dictionary<FriendControllerType, FriendListBaseController> _friendListConroller = new Dictionary<FriendControllerType, FriendListBaseController>();

        /// <summary>
        /// Starts true; the display sets it false after building the lists, and SelectArea sets it
        /// back to true.
        /// </summary>
        private bool _clickCell = true;

        // 初期化処理
        void Start()
        {
            // Maps each tab type to its serialized list controller; every loop in this class walks
            // these two entries.
            _friendListConroller = new Dictionary<FriendControllerType, FriendListBaseController>
            {
                { FriendControllerType.Follow, _followListController },
                { FriendControllerType.Follower, _followerListController }
            };

            // 各コントローラへイベントを登録
            foreach (var friendController in _friendListConroller)
            {
				// The container counts as busy while a list is non-interactive, so
				// ClickFriendBarBtn ignores tab presses during that time.
				friendController.Value.OnInteractiveState += state => IsBusy = !state;
            }

            // ボタンへの対応付け
            _friendTabBar.RegistButtonsEvent(ClickFriendBarBtn);
        }

		/// <summary>
		/// ここがおおもと！！表示するために必要な処理を行う
		/// </summary>
		public void CreateFriendListController(float scrollPosition = 0)
        {
            // FriendListInfo must already be set, because both controllers read their lists and
            // limits from it. SetupFriendModules then builds cells from the data just pushed and
            // hides every list.
            UpdateFriendListInfo();
            UpdateControllerUI();
            SetupFriendModules();

            // Restores the position passed in: the value saved before moving to a card or profile
            // screen, or 0 for a fresh open.
            CurrentFriendController.SetScroll(scrollPosition);

            CurrentFriendController.ChangeDetailBarTitle();
        }

        public float ScrollPosition
        {
            get
            {
                return CurrentFriendController.ScrollPosition;
            }
        }

        /// <summary>
        /// Syncs the tab bar highlight with the currently selected type.
        /// </summary>
        public void CreateFriendTabBar()
        {
            _friendTabBar.UpdateFriendControllerType(_currentControllerType);
        }

        /// <summary>
        /// リストを切り替える
        /// </summary>
        /// <param name="nextFriendListType"></param>
        /// <returns></returns>
        public IEnumerator SwitchFriendController(FriendControllerType nextFriendListType)
        {
             _friendTabBar.UpdateFriendControllerType(nextFriendListType);
            // The next list's title is set through _GetController with the explicit type, because
            // _currentControllerType still names the old list at this point.
            _GetController(nextFriendListType).ChangeDetailBarTitle();

            // 現在のリストを非表示にして
            CurrentFriendController.HideList();

            // 切り替え
            _currentControllerType = nextFriendListType;

            // Clears every list's no-friend message, then lets the newly current list decide on
            // its own.
            UpdateControllerUI();

            // 遷移したリストをスクロール位置をリセットしてから
            CurrentFriendController.ResetScroll();

            // Waits one frame between resetting the scroll and starting the show animation.
            yield return 0;

            // 表示アニメーションをしつつ徐々に顕にする
            yield return CurrentFriendController.ShowList();
        }

        // 変更対象のフレンドリストを初期化
        private void SetupFriendModules()
        {
			// Each list gets its drag area, its cells wired to OnClickCell and OnLongPressThumb,
			// and its modules; afterwards all lists are hidden.
			foreach (var data in _friendListConroller)
            {
				// 各リストの大きさをコンテンツ枠に収める
				data.Value.SetDragArea();

				// 仮想セル等初期化
				data.Value.InitRealCell(OnClickCell, OnLongPressThumb);

                // 親リストの値を適用，prefabを親listにはめ込む
                data.Value.SetModules();
            }

            // 表示非表示
            ActiveAllList(false);
        }

        // セル押下
        private void OnClickCell(TalsaRa.ListRealCellBase cell)
        {
            Debug.Log("OnPressCell.VirtualIndex : " + cell.VirtualIndex);

            // Resolves the cell's virtual index against the current list's data; the indexer
            // throws KeyNotFoundException if the current type has no entry.
            Network.IFriendInfo friendInfo = _friendListConroller[_currentControllerType].GetFriendInfoByIndex(cell.VirtualIndex);

            string userId       = friendInfo.friendUser.userId;
			
            // The profile callback is optional; the OK sound below plays whether or not one is
            // registered.
            if (_changeToProfileDisplayAction != null)
                _changeToProfileDisplayAction(userId);

			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
        }

        /// <summary>
        /// Forwards a long-pressed thumbnail's card to the card-display callback when one is
        /// registered.
        /// </summary>
        private void OnLongPressThumb(Network.UserCardInfo userCardInfo)
        {
            if( _changeToCardDisplayAction != null )
            {
                _changeToCardDisplayAction(userCardInfo);
            }
        }

        /// <summary>
        /// Registers, on every controller in the dictionary, a handler that forwards the title and
        /// description to the shared detail bar.
        /// </summary>
        public void RegistOnChangeDetailBarTxt()
        {
            foreach (var item in _friendListConroller)
            {
                item.Value.RegistOnChangeDetailBarTitle((title, desc) =>
                {
                   _friendDetailBar.UpdateDetailTxt(title, desc);
                });
            }
        }

        /// <summary>
        /// Replaces any earlier callback; only one card target and one profile target are kept.
        /// </summary>
        public void RegisterToCardDisplayEvent( Action<UserCardInfo> ChangeToCardDisplayEvent )
        {
            _changeToCardDisplayAction = ChangeToCardDisplayEvent;
        }

        public void RegisterToProfileDisplayEvent(Action<string> ChangeToProfileDisplayEvent)
        {
            _changeToProfileDisplayAction = ChangeToProfileDisplayEvent;
        }

        /// <summary>
        /// Presses on the tab already shown, or while a list reports itself non-interactive, are
        /// dropped without a sound.
        /// </summary>
        private void ClickFriendBarBtn(FriendControllerType nextFriendListType)
        {
            if( nextFriendListType == _currentControllerType )
            {
                return;
            }

            if( IsBusy )
            {
                return;
            }
			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.CHANGE, 9);
            StartCoroutine(SwitchFriendController(nextFriendListType));
        }

        /// <summary>
        /// Sets _clickCell to true when it is false; when it is already true nothing changes, so
        /// the flag always ends up true.
        /// </summary>
        public void SelectArea()
        {
            Debug.Log("Clicked list!!");

            if( _clickCell )
            {
                return;
            }

            UpdateClickCell(true);
        }

        public void UpdateClickCell(bool clickCell)
        {
            _clickCell = clickCell;
        }

        private void HideTabBar()
        {
            _friendTabBar.gameObject.SetActive(false);
        }

        public void ResetTabBar()
        {
            _friendTabBar.gameObject.SetActive(true);
        }

        /// <summary>
        /// Follow receives follows and followLimit, and Follower receives followers and
        /// followerLimit. FriendListInfo stays null until the display's fetch assigns it.
        /// </summary>
        public void UpdateFriendListInfo()
        {
            _GetController(FriendControllerType.Follow).UpdateFriendListInfo(FriendListInfo.follows);
            _GetController(FriendControllerType.Follow).UpdateLimitCount(FriendListInfo.followLimit);

            _GetController(FriendControllerType.Follower).UpdateFriendListInfo(FriendListInfo.followers);
            _GetController(FriendControllerType.Follower).UpdateLimitCount(FriendListInfo.followerLimit);
        }

        /// <summary>
        /// Hides the no-friend message on every list first, so only the current list can show one.
        /// </summary>
        public void UpdateControllerUI()
        {
            foreach (var data in _friendListConroller)
            {
                data.Value.ActiveNoFriendMessage(false);
            }
            CurrentFriendController.CheckAndShowNoFriendsMessage();
        }

        /// <summary>
        /// Write-only from outside; the display assigns it in the friend-list fetch callback.
        /// </summary>
        public FriendListInfo FriendListInfo { private get; set; }

        /// <summary>
        /// Returns true if the dictionary holds an entry for any tab type. That holds after Start
        /// and is false after DestroyFriendContatiner.
        /// </summary>
        public bool CheckAlreadyFriendList()
        {
            bool createdList = false;

            foreach (FriendControllerType friendControllerType in Enum.GetValues(typeof(FriendControllerType)))
            {
                FriendListBaseController friendBarController;
                if (_friendListConroller.TryGetValue(friendControllerType, out friendBarController))
                {
                    createdList = true;
                }
            }
            return createdList;
        }

        /// <summary>
        // インスタンス破棄
        /// </summary>
        public void DestroyFriendContatiner()
        {
            // Destroys each controller's instance object and nulls its entry, then swaps in an
            // empty dictionary, so CurrentFriendController and CheckAlreadyFriendList see no lists
            // afterward.
            foreach (FriendControllerType friendControllerType in Enum.GetValues(typeof(FriendControllerType)))
            {
                FriendListBaseController friendBarController;
                if (_friendListConroller.TryGetValue(friendControllerType, out friendBarController))
                {
                    Destroy(_friendListConroller[friendControllerType].GetInstance());
                    // リストから削除しておく
                    _friendListConroller[friendControllerType] = null;
                }
            }
            _friendListConroller = new Dictionary<FriendControllerType, FriendListBaseController>();
        }

        /// <summary>
        /// Returns null for a type without an entry instead of throwing.
        /// </summary>
        private FriendListBaseController _GetController(FriendControllerType type)
        {
            FriendListBaseController controller;
            _friendListConroller.TryGetValue(type, out controller);
            return controller;
        }

        /// <summary>
        /// Only the current list animates here, and only the current list has its scroll toggled in
        /// ActiveListScroll.
        /// </summary>
        public void AppearListAnimation()
        {
            CurrentFriendController.AppearListAnimation();
        }
 
        /// <summary>
        /// Used by the display to block or allow scrolling while another UI is open.
        /// </summary>
        public void ActiveListScroll(bool active)
        {
            CurrentFriendController.ActiveListScroll(active);
        }

		/// <summary>
        /// 扱っている全リストの表示非表示
		/// </summary>
		/// <param name="active"></param>
        private void ActiveAllList(bool active)
        {
        	// Walks every dictionary entry, so both lists are shown or hidden together.
        	foreach (var data in _friendListConroller)
            {
                data.Value.ActiveList(active);
			}
        }
    }
}
