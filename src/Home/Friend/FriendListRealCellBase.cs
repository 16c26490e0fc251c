/*
 * Draws one pooled, reusable row of the friend list. UpdateCellView refills it from a friend's
 * virtual cell, setting the card thumbnail, new-friend badge, relation icon, grade name and icon,
 * name, rank, last login and attribute tint. A short click on the thumbnail passes the cell to the
 * registered click handler; a long press waits a second, fetches that friend's card from the
 * server and hands it to the long-press handler. _canClick gates both: it is false until the first
 * refill and during a long-press fetch.
 */
using System;
using UnityEngine;

using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using System.Collections;
using Network;
using System.Collections.Generic;
using Dalnomex.Api;

namespace Home.Friend
{
    public class FriendListRealCellBase : ListRealCellBase
    {
        [SerializeField]
        UIWidget _container;

        [SerializeField]
        private List<UIWidget> _changeColorWidgets;

        [SerializeField]
        UIWidget _cardThumbWidget;

        [SerializeField] private UISprite _friendNewIcon;
        [SerializeField] private UILabel _friendUserNameVal;
        [SerializeField] private UILabel _friendLevelVal;
        [SerializeField] private UILabel _friendLastLoginVal;
        [SerializeField] private UILabel _friendLastLoginTxt;
        [SerializeField] private UISprite _friendStatusImg;
        [SerializeField] private UILabel _friendGradeVal;
        [SerializeField] private UITexture _friendGradeTex;

        DalnomexThumbnailController _cardThumbController;

        private AssetLoader _loader;

        private static readonly float INIT_SCALE = 0.95f;
        private static readonly float ANIM_DURATION_S = 0.1f;
        /// <summary>
        /// Seconds a long press waits before the card request is sent.
        /// </summary>
        private static readonly float BUTTON_DELAY = 1.0f;

        public UIWidget CellBase
        {
            get
            {
                return _container;
            }
        }

        /// <summary>
        /// Creates the loader and thumbnail controller once per instance, before any refill uses
        /// them.
        /// </summary>
        void Awake()
        {
            _loader = WeakAddComponent<AssetLoader>(this.gameObject);

            _cardThumbController = DalnomexThumbnailController.Create(_cardThumbWidget.gameObject, 108);
        }
        #region variables

        private IFriendInfo friendInfo;
        private bool _canClick = false;
        private float _delayTime;

		System.Action<UserCardInfo> _cardThumbPress;

        #endregion

        public void RegisterClickHandler(System.Action<ListRealCellBase> clickHandler)
        {
            ClickAction = clickHandler;
        }

        public void RegisterLongPressThumbHandler(System.Action<UserCardInfo> longPressThumbHandler)
        {
            _cardThumbPress = longPressThumbHandler;
        }
        #region private variables
        
        private void PressAniamtion()
        {
            transform.DOScale(Vector3.one * INIT_SCALE, ANIM_DURATION_S).SetEase(DG.Tweening.Ease.OutQuad);
        }

        private void ReleaseAniamtion()
        {
            transform.DOScale(Vector3.one, ANIM_DURATION_S).SetEase(DG.Tweening.Ease.OutQuad);
        }
        #endregion

        #region override

        protected override void UpdateCellView(ListVirtualCellBase newCellData)
        {
            // Enabled before the type check; for data that is not a FriendListVirtualCellBase the
            // method returns, leaving the previous friend and display in place.
            _canClick = true;

            FriendListVirtualCellBase cell = newCellData as FriendListVirtualCellBase;
            if (cell == null)
            {
                return;
            }
            // The thumbnail callbacks read this field when they fire, so they act on the friend
            // the row shows now, not the one shown at setup.
            this.friendInfo = cell.friendInfo;

            this._UpdateCardThumb(friendInfo.friendCard);
            this._UpdateFriendNewIcon(friendInfo.friendUser.isNewFriend);
            this._UpdateFriendStatusImg(friendInfo.friendUser.friendStatus);
            this._UpdateGrade(friendInfo.friendUser.gradeId);
            this._UpdateUser();
            this._UpdateAttrColor(friendInfo.friendCard.attribute);
        }
        #endregion

        private void _UpdateCardThumb(IFriendCardInfo friendCardInfo)
        {
            CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(friendCardInfo.cardId);
            if (cardInfo == null)
            {
                Debug.LogError(friendCardInfo.cardId + ":" + friendCardInfo.cardId);
            }

            // The helper's all-max verdict is passed on as the thumbnail's flag.
            bool isMax = UserCardInfoHelper.IsAllMax(cardInfo, friendCardInfo.phase, friendCardInfo.level, friendCardInfo.skillLevels);
            _cardThumbController.UpdateCard(cardInfo, friendCardInfo.phase, friendCardInfo.level, isMax);

            _cardThumbController.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
            // Assigned on every refill, so each refill replaces the previous handlers instead of
            // adding to them.
            _cardThumbController.button.onLongPress = () =>
			{
				if (_canClick)
				{
				    var userCardKeyInfo = new UserCardKeyInfo(friendInfo.friendUser.userId, friendInfo.friendCard.userCardId);
				    // The coroutine runs on the drag area rather than on this cell, so it stops if
				    // the drag area's GameObject is deactivated or destroyed.
				    _dragArea.StartCoroutine(DelayClick(userCardKeyInfo, userCardInfo =>
				    {
				        _cardThumbPress.InvokeSafe(userCardInfo);
				    }));
				}
			};
            _cardThumbController.button.onClick = () =>
			{
				if (_canClick)
				{
					ClickAction(this);
				}
			};
        }

        /// <summary>
        /// _canClick stays false through the wait and the whole request, so more taps on this row
        /// are ignored; a refill in between sets it true early.
        /// </summary>
        IEnumerator DelayClick(UserCardKeyInfo userCardKeyInfo, System.Action<UserCardInfo> onComplete)
        {
            _canClick = false;

            yield return new WaitForSeconds(BUTTON_DELAY);

            yield return _FetchUserCard(userCardKeyInfo, onComplete);

            _canClick = true;
        }

        private IEnumerator _FetchUserCard(UserCardKeyInfo userCardKeyInfo, System.Action<UserCardInfo> onComplete)
        {
            // On a null response the callback returns false and onComplete is not called;
            // otherwise it wraps the response in a UserCardInfo and returns true.
            CardGetConnection connection = new CardGetConnection(userCardKeyInfo.userId, userCardKeyInfo.userCardId,
                (CardGetResponseDto dto) =>
                {
                    if (dto == null)
                    {
                        return false;
                    }
                    onComplete.InvokeSafe<UserCardInfo>(new UserCardInfo(dto));
                    return true;
                });
            yield return connection;
        }

        private void _UpdateFriendNewIcon(bool isNewFriend)
        {
            _friendNewIcon.gameObject.SetActive(isNewFriend);
        }

        private void _UpdateFriendStatusImg(GameEnum.FriendStatus friendStatus)
        {
            _friendStatusImg.spriteName = FindFriendStatusImgName(friendStatus);
        }

        private void _UpdateGrade(string gradeId)
        {
            GradeInfo gradeInfo = DalnomexDataManager.GetMaster().GetGradeInfo(gradeId);
            // For an unknown grade id, the name and icon keep whatever this recycled row showed
            // before.
            if (gradeInfo == null) return;

            _friendGradeVal.text = gradeInfo.name;

            // Loaded asynchronously; on failure the previous texture stays.
            _loader.LoadMainAsset<Texture2D>(DalnomexResourceDefine.Image.GetArenaIcon(gradeId), (success, texture) =>
            {
                if (success)
                {
                    _friendGradeTex.mainTexture = texture;
                }
            });
        }

        private void _UpdateUser()
        {
            _friendUserNameVal.text = friendInfo.friendUser.name;
            _friendLevelVal.text = Localize.Get("friend.level", friendInfo.friendUser.rank.ToString());
            _friendLastLoginVal.text = Utility.ConvertAccessTime(friendInfo.friendUser.lastLogin);
            _friendLastLoginTxt.text = Localize.Get("friend.last_login");
        }

        private void _UpdateAttrColor(GameEnum.Attribute attr)
        {
            _changeColorWidgets.ForEach(ui =>
            {
                // Every widget in _changeColorWidgets gets the same color for the card's
                // attribute.
                ui.color = GameDefine.ATTRIBUTE_COLOR[attr];
            });
        }

        private string FindFriendStatusImgName(GameEnum.FriendStatus friendStatus)
        {
            // UNRELATED and any value not listed yield an empty sprite name.
            string filename = string.Empty;
            switch (friendStatus)
            {
                case GameEnum.FriendStatus.UNRELATED: break;
                case GameEnum.FriendStatus.FRIEND: filename = "ico_friend"; break;
                case GameEnum.FriendStatus.FOLLOW: filename = "ico_follow"; break;
                case GameEnum.FriendStatus.FOLLOWER: filename = "ico_follower"; break;
            }
            return filename;
        }
    }
}
