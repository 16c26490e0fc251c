/*
 * Runs the lower profile window for another user: level, grade name and icon, name, deck
 * thumbnails, message, last login and follow controls. Start builds one thumbnail controller per
 * serialized widget before BuildView can fill them. Tapping or long-pressing a deck card passes it
 * to the action registered through RegisterOnChageToCardDetail. The follow, unfollow and
 * follower-removal buttons open confirmation windows. These start API coroutines, and each
 * successful response calls UpdateFriendStatus again, so the buttons rebind to the new status
 * before a completion window opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using UnityEngine;
using Object = UnityEngine.Object;
using Texture = UnityEngine.Texture;

namespace Home.Profile
{
    public class OtherProfileWindow : ContentsBase
    {
        #region SerializeField
        /// <summary>
        /// Slot widgets for deck cards; their count caps how many non-null deck cards can be shown.
        /// </summary>
        [SerializeField]
        private List<UIWidget> _thumbWidget;

        [SerializeField]
        private UILabel _userLevelLbl;

        [SerializeField]
        private UILabel _gradeLbl;

        [SerializeField]
        private UITexture _gradeIconTex;

        [SerializeField]
        private UILabel _userNameLbl;

        [SerializeField]
        private UILabel _teamLbl;

        [SerializeField]
        private UILabel _userMessage;

        [SerializeField]
        private UISprite _friendStatusImg;

        [SerializeField]
        private UISprite _friendStatusChangeImg;

        [SerializeField]
        private DalnomexButtonBase _friendStatusChangeBtn;

        [SerializeField]
        private UILabel _friendStatusChangeLbl;

        [SerializeField]
        private DalnomexButtonBase _followerReleaseBtn;

        [SerializeField]
        private UILabel _lastLoginLbl;
        #endregion

        private List<DalnomexThumbnailController> _thumbControllerList;
        private AssetLoader _assetLoader;
        /// <summary>
        /// Card-detail action set by RegisterOnChageToCardDetail; thumbnails read it only when
        /// tapped, so it can be registered after the deck is built.
        /// </summary>
        private Action<UserCardInfo> onChangeDisplay;

        /// <summary>
        /// Sprite names for the status-change button: one for the unfollow state, one for the
        /// follow state.
        /// </summary>
        private readonly string UNFOLLOW_BUTTON_SPRITE = "btn_sub_g";
        private readonly string FOLLOW_BUTTON_SPRITE = "btn_sub_b";

        private void Start()
        {
            // Loader that UpdateGrade uses for the grade icon texture.
            _assetLoader = this.WeakAddComponent<AssetLoader>();

            // Controllers are stored in widget order, so deck index n maps to the nth widget.
            _thumbControllerList = new List<DalnomexThumbnailController>(_thumbWidget.Count);
            for (int i = 0; i < _thumbWidget.Count; ++i)
            {
                var thumbnail =
                    DalnomexThumbnailController.Create(_thumbWidget[i].gameObject, 82);
                thumbnail.SetDepth(10);

                _thumbControllerList.Add(thumbnail);
            }
        }

        /// <summary>
        /// Removes the grade icon texture when called, skipping the step if the field is
        /// unassigned.
        /// </summary>
        private void OnDisabled()
        {
            if (_gradeIconTex != null)
            {
                _gradeIconTex.mainTexture = null;
            }
        }

        public void UpdateUI(ProfileInfo info)
        {
            BuildView(info);
        }

        public void RegisterOnChageToCardDetail(Action<UserCardInfo> toCardDetailAction)
        {
            onChangeDisplay = toCardDetailAction;
        }

        private void BuildView(ProfileInfo profileInfo)
        {
            UpdateUserLevel(profileInfo.rank);
            UpdateGrade(profileInfo.gradeId);
            UpdateUserName(profileInfo.name);
            _UpdateUserDeck(profileInfo.deck);
            _UpdateUserMessage(profileInfo.message);
            UpdateFriendStatus(profileInfo.profileParams.userId, profileInfo.friendStatus);
            UpdateLastLogin(profileInfo.lastAccessTime);
        }

        /// <summary>
        /// Fills thumbnails from the deck; a null deck logs an error and leaves the thumbnails as
        /// they were.
        /// </summary>
        private void _UpdateUserDeck(List<UserCardInfo> userDeck)
        {
            if (userDeck == null)
            {
                Debug.LogError("not found userDeck");
                return;
            }

            // All slots are hidden first, so slots past the last card stay hidden when a shorter
            // deck is shown.
            _thumbControllerList.ForEach(thumb => thumb.gameObject.SetActive(false));
            int thumbIndex = 0;
            // Null cards are skipped without taking a slot. For example, deck [A, null, B] fills
            // slots 0 and 1 and leaves slot 2 hidden. The number of non-null cards must not exceed
            // the widget count, or the list index throws.
            userDeck.FindAll(userCard => {
                return userCard != null;
            }).ForEach(userCard => {
                _thumbControllerList[thumbIndex].ActiveBackground(true);

                // バトルチームはサーバーから更新を受けないのでデータから取る
                _thumbControllerList[thumbIndex].UpdateCard(userCard);
                // Click and long press get the same action, which reports the slot's captured
                // card.
                Action onLongPressParams = () => {
                    if (onChangeDisplay != null) {
                        onChangeDisplay(userCard);
                    }
                };
                _thumbControllerList[thumbIndex].button.onClick = onLongPressParams;
                _thumbControllerList[thumbIndex].button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
                _thumbControllerList[thumbIndex].button.onLongPress = onLongPressParams;
                _thumbControllerList[thumbIndex].gameObject.SetActive(true);
                ++thumbIndex;
            });
        }

        private void UpdateUserLevel(int userLevel)
        {
            _userLevelLbl.text = Localize.Get("profile.user_level", userLevel);
        }

        private void UpdateGrade(string gradeId)
        {
            // The grade name is set only when master data has the grade, but the icon load runs
            // either way.
            GradeInfo gradeInfo = DalnomexDataManager.GetMaster().GetGradeInfo(gradeId);
            if (gradeInfo != null)
            {
                _gradeLbl.text = gradeInfo.name;
            }

            // Loading is asynchronous; on failure the callback leaves the previous icon in place.
            _assetLoader.LoadMainAsset<Texture2D>(DalnomexResourceDefine.Image.GetArenaIcon(gradeId), (success, texture2D) =>
            {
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

        private void UpdateLastLogin(ulong lastAccessTime)
        {
            _lastLoginLbl.text = Utility.ConvertAccessTime(lastAccessTime);
        }

        /// <summary>
        /// FOLLOW and FRIEND show the unfollow button. Any other status shows the follow button.
        /// Only FOLLOWER also enables the follower-release button; every other status dims it.
        /// </summary>
        private void UpdateFriendStatus(string friendUserId, GameEnum.FriendStatus friendType)
        {
            _UpdateFriendStatusIcon(friendType);

           if (_IsFollowStatus(friendType))
            {
                _friendStatusChangeLbl.text = Localize.Get("profile.unfollow.button");
                _friendStatusChangeImg.spriteName = UNFOLLOW_BUTTON_SPRITE;
                // The status is captured when the button is bound. After each successful API call,
                // UpdateFriendStatus rebinds it with the server's new status.
                _friendStatusChangeBtn.onClick = () => _ShowFollowConfirmWindow(friendUserId, friendType);
                SetFollowerReleaseBtnActive(false);
            }
            else
            {
                _friendStatusChangeLbl.text = Localize.Get("profile.follow.button");
                _friendStatusChangeImg.spriteName = FOLLOW_BUTTON_SPRITE;
                _friendStatusChangeBtn.onClick = () => _ShowFollowConfirmWindow(friendUserId, friendType);

                if(friendType == GameEnum.FriendStatus.FOLLOWER)
                {
                    _followerReleaseBtn.onClick = () =>  _ShowFollowerReleaseConfirmWindow(friendUserId);
                    SetFollowerReleaseBtnActive(true);
                }
                else {
                    SetFollowerReleaseBtnActive(false);
                }
            }
        }

        private void _ShowFollowConfirmWindow(string friendUserId, GameEnum.FriendStatus friendType)
        {
            // Confirmation windows are created under the root object so they sit above the profile
            // UI.
            DalnomexCommonWindowBase followConfirmWindow = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);

            // Cancel disables the window's buttons before closing.
            followConfirmWindow.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                        .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
                        {
                            followConfirmWindow.ButtonEnabled = false;
                            followConfirmWindow.Close();
                        });

            if (_IsFollowStatus(friendType))
            {
                followConfirmWindow.SetTitle(Localize.Get("profile.follow_confirm.remove.title"))
                            .SetMessage(Localize.Get("profile.follow_confirm.remove.message"))
                            .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                            {
                                // The coroutine runs on this component, so it continues after the
                                // confirmation window closes. The completion window opens only on
                                // success.
                                StartCoroutine(_ChangeRemoveApiAndCallback(friendUserId, () =>
                                {
                                    _ShowSimpleConfirmWindow(Localize.Get("profile.follow_confirm.remove.complete.title"),
                                        Localize.Get("profile.follow_confirm.remove.complete.message"));
                                }));
                                followConfirmWindow.Close();
                            });
            }
            else
            {
                followConfirmWindow.SetTitle(Localize.Get("profile.follow_confirm.follow.title"))
                            .SetMessage(Localize.Get("profile.follow_confirm.follow.message"))
                            .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                            {
                                // Buttons are disabled on the follow path before the request
                                // starts, then the window closes.
                                followConfirmWindow.ButtonEnabled = false;
                                StartCoroutine(_ChangeFollowApiAndCallBackCall(friendUserId, () =>
                                {
                                    _ShowSimpleConfirmWindow(Localize.Get("profile.follow_confirm.follow.complete.title"),
                                        Localize.Get("profile.follow_confirm.follow.complete.message"));
                                }));
                                followConfirmWindow.Close();
                            });
            }
            followConfirmWindow.Open();
        }

        /// <summary>
        /// Follower removal uses the same remove connection as unfollowing; only the texts differ.
        /// </summary>
        private void _ShowFollowerReleaseConfirmWindow(string friendUserId)
        {
            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);

            window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                        .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
                        {
                            window.Close();
                        });

            window.SetTitle(Localize.Get("profile.follower_confirm.remove.title"))
                        .SetMessage(Localize.Get("profile.follower_confirm.remove.message"))
                        .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                        {
                            StartCoroutine(_ChangeRemoveApiAndCallback(friendUserId, () =>
                            {
                                _ShowSimpleConfirmWindow(Localize.Get("profile.follower_confirm.remove.complete.title"),
                                    Localize.Get("profile.follower_confirm.remove.complete.message"));
                            }));
                            window.Close();
                        });
            window.Open();
        }

        private void _ShowSimpleConfirmWindow(string titile, string message)
        {
            // Only a title, size and message are set here; no buttons are added to this window.
            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);

            window.SetTitle(titile)
                        .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                        .SetMessage(message);

            window.Open();
        }

        private void _UpdateFriendStatusIcon(GameEnum.FriendStatus friendType)
        {
            // The icon sprite name comes from the status value's GetFriendStatusTypeIcon.
            _friendStatusImg.spriteName = friendType.GetFriendStatusTypeIcon();
        }

        /// <summary>
        /// True for FOLLOW and FRIEND, which are the statuses that get the unfollow action.
        /// </summary>
        private bool _IsFollowStatus(GameEnum.FriendStatus friendType)
        {
            return (friendType == GameEnum.FriendStatus.FOLLOW ||
                friendType == GameEnum.FriendStatus.FRIEND);
        }

        /// <summary>
        /// フォローのAPI通信とボタンの表示更新コールバック
        /// </summary>
        /// <param name="friendUserId">相手ID.</param>
        [Obsolete("Need callback parameter")]
        private IEnumerator _ChangeFollowApiAndCallBackCall(string friendUserId, Action onSuccessCallback)
        {

            // A null response makes the handler return false. Otherwise the second response goes
            // to the mission helper and the first rebinds the follow controls.
            FriendFollowConnection connection = new FriendFollowConnection(friendUserId, (dto, dto2) => {
                if (dto == null) {
                    return false;
                }
                GetComponentInParent<HomeSceneManager>().missionHelper.UpdateCheckedMission(dto2);
                UpdateFriendStatus(dto.target_user_id, dto.friend_status);
                return true;
            });

            // Yielding the connection waits until the request finishes.
            yield return connection;

            if(connection.IsSuccess)
            {
                // The success callback runs only when the connection reports IsSuccess.
                InvocationHelper.InvokeSafe(onSuccessCallback);
            }
        }

        /// <summary>
        /// フォロー解除のAPI通信とボタンの表示更新コールバック
        /// </summary>
        /// <param name="friendUserId">相手ID.</param>
        [Obsolete("Need callback parameter")]
        private IEnumerator _ChangeRemoveApiAndCallback(string friendUserId, Action onSuccessCallback)
        {
            // On a non-null response the controls are rebound from the returned target user and
            // status.
            FriendRemoveConnection connection = new FriendRemoveConnection(friendUserId, (dto) => {
                if (dto == null) {
                    return false;
                }
                UpdateFriendStatus(dto.target_user_id, dto.friend_status);
                return true;
            });

            yield return connection;

            if (connection.IsSuccess)
            {
                InvocationHelper.InvokeSafe(onSuccessCallback);
            }
        }

        private void _UpdateUserMessage(string message)
        {
            // A null or empty message shows the localized default text instead.
            if (string.IsNullOrEmpty(message))
            {
                _userMessage.text = Localize.Get("profile.default.message");
            }
            else {
                _userMessage.text = message;
            }
        }

        /// <summary>
        /// When inactive, the button is disabled and drawn at 0.3 alpha, so it stays visible but
        /// dimmed rather than hidden.
        /// </summary>
        private void SetFollowerReleaseBtnActive(bool active)
        {
            if (active)
            {
                _followerReleaseBtn.Enabled();
                _followerReleaseBtn.widget.alpha = 1f;
            }
            else
            {
                _followerReleaseBtn.Disable();
                _followerReleaseBtn.widget.alpha = 0.3f;
            }
        }
    }
}
