/*
 * Fills the profile window: level, grade label and icon, name, invitation id, message and deck
 * thumbnails. It also binds the name and message edit buttons. Start creates the asset loader and
 * one thumbnail controller per configured widget, and BuildView relies on both. Tapping or
 * long-pressing a card calls the registered card-detail callback. A successful name or message
 * edit updates the labels in place without rebuilding the whole view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using System.Linq;
using GameEnum;
using TalsaRa;

namespace Home.Profile
{
    public class MyProfileWindow : ContentsBase
    {

        [SerializeField] private List<UIWidget> _thumbWidget = null;

        [SerializeField] private UILabel _userLevelLbl = null;

        [SerializeField] private UILabel _gradeLbl = null;

        [SerializeField] private UITexture _gradeIconTex = null;

        [SerializeField] private UILabel _userNameLbl = null;

        [SerializeField] private UILabel _invitationIDLbl = null;
        
        [SerializeField] private UILabel _teamLbl = null;

        [SerializeField] private UILabel _userMessage = null;

        [SerializeField] private DalnomexButtonBase _userMessageEditBtn = null;

        [SerializeField] private DalnomexButtonBase _nameChangeBtn = null;

        [SerializeField] private UILabel _nameChangeLbl = null;

        /// <summary>
        /// One controller per entry of _thumbWidget, in the same order, built in Start.
        /// </summary>
        private List<DalnomexThumbnailController> _thumbControllerList;
        private AssetLoader _assetLoader;
        /// <summary>
        /// May be unset. Thumbnail taps check it for null before invoking.
        /// </summary>
        private Action<UserCardInfo> onChangeDisplay;

        private void Start()
        {
            _nameChangeLbl.text = Localize.Get("profile.name_change.button");

            this._assetLoader = this.WeakAddComponent<AssetLoader>();
            _userMessageEditBtn.onClick = () =>
            {
                // Opens the edit window with the text currently shown, so an unset message starts
                // from the localized default text.
                var msgEditWindow = MessageEditWindow.Create(transform.parent.gameObject, _userMessage.text, _OnMessageChangeFinished);
                msgEditWindow.Open();
            };

            _thumbControllerList = new List<DalnomexThumbnailController>(_thumbWidget.Count);
            foreach (var widget in _thumbWidget)
            {
                DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(widget.gameObject, 82);
                thumb.SetDepth(10);
                _thumbControllerList.Add(thumb);
            }
        }

        /// <summary>
        /// Clears the loaded grade texture from the texture widget.
        /// </summary>
        private void OnDisabled()
        {
            if (this._gradeIconTex != null)
            {
                this._gradeIconTex.mainTexture = null;
            }
        }

        #region Public
        public void UpdateUI(ProfileInfo info)
        {
            BuildView(info);
        }

        public void RegisterOnChageToCardDetail(Action<UserCardInfo> toCardDetailAction)
        {
            onChangeDisplay = toCardDetailAction;
        }
        #endregion


        #region Private
        private void BuildView(ProfileInfo profileInfo)
        {
            UpdateUserLevel(profileInfo.rank);
            UpdateGradeIcon(profileInfo.gradeId);
            UpdateUserName(profileInfo.name);
            _UpdateUserDeck(profileInfo.deck);
            _UpdateUserMessage(profileInfo.message);
            UpdateInvitationId(profileInfo.invitationId);
            UpdateNameChangeBtn(profileInfo.name);
        }

        private void _UpdateUserDeck(List<UserCardInfo> userDeck)
        {
            if (userDeck == null)
            {
                Debug.LogError("not found userDeck");
                return;
            }

            // Every slot is hidden first, so slots beyond the current deck stay hidden after a
            // smaller deck is shown.
            _thumbControllerList.ForEach(thumb => thumb.gameObject.SetActive(false));

            // Null entries are skipped and the rest fill the slots in order, so each non-null card
            // needs its own slot. Example: a deck of A, null, B puts A in slot 0, puts B in slot 1
            // and leaves slot 2 hidden.
            int i = 0;
            userDeck.FindAll(userCard => userCard != null).ForEach(userCard =>
            {
                // Each action captures its own card. Tap and long press share it, so both open
                // that card's detail.
                System.Action action = () => { onChangeDisplay?.Invoke(userCard); };
                _thumbControllerList[i].ActiveBackground(true);
                _thumbControllerList[i].UpdateCard(userCard);
                _thumbControllerList[i].button.onClick = action;  
                _thumbControllerList[i].button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
                _thumbControllerList[i].button.onLongPress = action;
                _thumbControllerList[i].gameObject.SetActive(true);
                i ++;
            });
        }

        private void UpdateUserLevel(int userLevel)
        {
            _userLevelLbl.text = Localize.Get("profile.user_level", new object[] { userLevel });
        }

        private void UpdateGradeIcon(string gradeId)
        {
            // The grade label is set only when the master has the grade; otherwise the old text
            // stays. The icon still loads from the grade id either way.
            GradeInfo gradeInfo = DalnomexDataManager.GetMaster().GetGradeInfo(gradeId);
            if (gradeInfo != null)
            {
                _gradeLbl.text = gradeInfo.name;
            }
            _assetLoader.LoadMainAsset<Texture2D>(DalnomexResourceDefine.Image.GetArenaIcon(gradeId), (success, texture2D) =>
            {
                // On a failed load the previous texture is left in place.
                if (success)
                {
                    _gradeIconTex.mainTexture = texture2D;
                }
            });
        }

        private void UpdateUserName(string name)
        {
            _userNameLbl.text = name;
        }

        private void UpdateInvitationId(string invitationID)
        {
            _invitationIDLbl.text = invitationID;
        }

        private void UpdateNameChangeBtn(string beforeEditName)
        {
            // The current name is captured in the click handler, so the handler is rebound
            // whenever the name changes.
            _nameChangeBtn.onClick = () =>
            {
                var nameChangeWindow = NameChangeWindow.Create(transform.parent.gameObject, beforeEditName, _OnNameChangeFinished);
                nameChangeWindow.Open();
            };
        }

        private void _OnNameChangeFinished(NameChangeWindow.NameChangedInfo nameChangedInfo)
        {
            // Only a successful change with a non-empty name updates the label and rebinds the
            // button.
            if (nameChangedInfo.resultType == NameChangeWindow.ResultType.SUCCESS &&
                !string.IsNullOrEmpty(nameChangedInfo.changedName))
            {
                UpdateUserName(nameChangedInfo.changedName);
                UpdateNameChangeBtn(nameChangedInfo.changedName);
            }
        }

        private void _OnMessageChangeFinished(MessageEditWindow.MessageChangedInfo messageChangedInfo)
        {
            // A successful but empty message is ignored, so the old text remains.
            if (messageChangedInfo.resultType == MessageEditWindow.ResultType.SUCCESS &&
                !string.IsNullOrEmpty(messageChangedInfo.changedMessage))
            {
                _UpdateUserMessage(messageChangedInfo.changedMessage);
            }
        }

        private void _ShowSimpleConfirmWindow(string titile ,string message)
        {
            var confirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);
            confirmPopup.SetTitle(titile)
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, 350)
                .SetMessage(message);
            confirmPopup.Open();
        }
        
        private bool _IsFollowStatus(FriendStatus friendType)
        {
            return friendType == FriendStatus.FOLLOW || friendType == FriendStatus.FRIEND;
        }
        
        private void _UpdateUserMessage(string message)
        {
            // Null or empty messages show the localized default text.
            if (string.IsNullOrEmpty(message))
            {
                _userMessage.text = Localize.Get("profile.default.message");
            }
            else
            {
                _userMessage.text = message;
            }
        }
        #endregion
    }
}
