/*
 * Builds the vertical gacha detail page: title, description, banner, fire buttons, held-item box,
 * featured card, and an extra-reward or campaign balloon. SetGachaInfo is the main entry and runs
 * as a coroutine. It fills text and sizes, wires the banner, sets up the buttons, waits one frame,
 * then picks the balloon through _SetPromotionInfo and shows the recommended card. The height of
 * _infoContainer is built in two steps: it is set from the description label here, then increased
 * when the banner image arrives in _UpdateBannerTexture. OpenContent and CloseContent slide the
 * page horizontally, using offsets taken from the screen width in Start. The card-zoom collider is
 * turned off during changes and turned back on when the card show animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Dalnomex;
using Network;
using UnityEngine;

namespace Home.Gacha
{
    /// <summary>
    /// ガチャ時の縦画面表示 パーツ
    /// </summary>
    public class ContentView : MonoBehaviourExtend
    {
        // contentウィンドウを閉じるアニメーションの長さ
        private const float CONTENT_CLOSE_DURATION = 0.2f;

        private const int CARD_VIEW_WIDTH = 200;
        private const int CARD_VIEW_HEIGHT = 300;

        /// <summary>
        /// Banner images are scaled to this width; in _UpdateBannerTexture the height is scaled in
        /// proportion, with 640 as the source width.
        /// </summary>
        private const int BANNER_WIDTH = 552;
        /// <summary>
        /// Extra height added to the banner container on top of the scaled image height.
        /// </summary>
        private const int BANNER_CONTAINER_ADD_HEIGHT = 22;

        [SerializeField] private UIScrollView _scrl;
        [SerializeField] private UIWidget _widget;
        [SerializeField] private CardHeadline _headline;
        [SerializeField] private UIWidget _cardContainer;

        [SerializeField] private DalnomexButtonBase _cardZoomBtn;

        [SerializeField] private UILabel _gachaTitle;
        [SerializeField] private UILabel _gachaInfo;

        [SerializeField] private GachaFireButton _gachaLeftBtn;
        [SerializeField] private GachaFireButton _gachaRightBtn;

        [SerializeField] private PossessionBox _possessionBox;
        [SerializeField] private SkillIconGroup _skillIconBox;

        [SerializeField] private GameObject _campaignObject;
        [SerializeField] private UILabel _campaignInfoLabel;
        [SerializeField] private AdditionalRewardBaloon _additionalRewardBaloon;

        [SerializeField] private UISprite _infoContainer;

        [SerializeField] private UILabel _rewardListBtnLabel;
        [SerializeField] private DalnomexButtonBase _fixedRewardListBtn;
        [SerializeField] private List<UIWidget> _fadeInWidgets;

        [SerializeField] private GachaDailyFireButton _gachaDailyBtn;
        [SerializeField] private DalnomexButtonBase _changeCardBtn;
        [SerializeField] private DalnomexButtonBase _cardDetailBtn;
        [SerializeField] private DalnomexButtonBase _rewardListBtn;
        [SerializeField] private UITexture _modelTexture;
        [SerializeField] private UITexture _bnrImage;
        [SerializeField] private DalnomexButtonBase _banner;
        [SerializeField] private UIWidget _bannerContainer;

        /// <summary>
        /// Banner texture currently shown, kept so it can be destroyed when it is replaced or
        /// through DestroyBanner.
        /// </summary>
        private Texture2D _texture2D;

        /// <summary>
        /// Callback for the pending close animation; it is invoked once and cleared when the
        /// animation ends.
        /// </summary>
        private Action _onCloseContentFinished = null;

        /// <summary>
        /// Created lazily on the first ChangeRecommendCharacter call and updated in place
        /// afterwards.
        /// </summary>
        private CardTexture _cardTexture;

        // 開閉時のアニメーション用座標
        private Vector3 _contentHideRight;
        /// <summary>
        /// Offsets of one screen width to either side, filled in Start, used as the start and end
        /// positions of the slides.
        /// </summary>
        private Vector3 _contentHideLeft;

        /// <summary>
        /// Raised after the card texture is updated and before the skill icons are set.
        /// </summary>
        public Action<CardInfo> OnChangeRecommendCard;

        public enum AnimationType
        {
            IMMIDIATE, SWIPE_LEFT, SWIPE_RIGHT
        }

        public Action<SkillInfoButton> OnSkillLongpress
        {
            set
            {
                // Forwarded only when the skill icon group is assigned.
                if(_skillIconBox != null)
                    _skillIconBox.OnSkillLongpress = value;
            }
        }

        public Action OnScrollStartView
        {
            set
            {
                // The handler is captured in a new lambda on the scroll view's drag-start event,
                // so assigning again replaces the earlier handler; a null value is checked when
                // the drag starts.
                _scrl.onDragStarted = () =>
                {
                    if(value != null)
                        value();
                };
            }
        }

        public Action OnCardZoomClick;

        // ズームボタンがクリックされたときの処理
        public void _CardZoomAction()
        {
            if (OnCardZoomClick != null)
            {
                OnCardZoomClick();
            }
        }

        public void SetActionEnabled(bool isEnabled)
        {
            // Toggles only the zoom button's collider; ChangeRecommendCharacter, CloseContent and
            // the card show animation also change it.
            _cardZoomBtn.enabledCollider = isEnabled;
        }

        private void Start()
        {
            // Computed once in Start, so a later change in screen size does not move these
            // positions.
            _contentHideLeft = new Vector3(-1 * ScreenManager.ScreenSize.x, 0, 0);
            _contentHideRight = new Vector3(ScreenManager.ScreenSize.x, 0, 0);
            _cardZoomBtn.onClick = _CardZoomAction;
        }

        public IEnumerator SetGachaInfo(GachaDataHelper gachaData, Action<UserGachaBannerInfo, string> onClickDetailBanner)
        {
            GachaSeriesInfo gachaInfo = gachaData.SelectedGachaInfo();

            _gachaTitle.text = Localize.Get("gacha_top.information.title", new object[] { gachaInfo.name });
            // Prefixes the description with an NGUI color tag.
            _gachaInfo.text = "[6D858D]" + gachaInfo.description;

            _rewardListBtnLabel.text = Localize.Get("gacha_rate.button.title", new object[] { gachaInfo.rewardName });
            _fixedRewardListBtn.gameObject.SetActive(gachaInfo.hasFixedReward);

            // The model starts fully transparent; ShowModel fades it in.
            _modelTexture.color = new Color(1f,1f,1f,0f);

            // Base height is the description label height plus a fixed margin, 52 larger when the
            // fixed-reward list button is shown. Example: a label 100 high gives 258 without that
            // button and 310 with it.
            if (!gachaInfo.hasFixedReward)
            {
                _infoContainer.height = _gachaInfo.height + 158;
            }
            else
            {
                _infoContainer.height = _gachaInfo.height + 210;
            }

            UserNormalGachaInfo gachaStatus = gachaData.GetNormalGachaStatus(gachaInfo.gachaSeriesId);

            if (gachaStatus.detailBanner != null)
            {
                // Only the first gacha's slot decides what tapping the banner does.
                GachaSlotInfo slotInfo = DalnomexDataManager.GetMaster().GetGachaSlotInfo(gachaStatus.gachas[0].gachaId);

                // bannerのタップ可否
                if (HasAdditionalBoxReward(slotInfo))
                {
                    // With a box reward, tapping lists the box prizes along with the user's draw
                    // history instead of calling onClickDetailBanner.
                    _banner.onClick = () =>
                    {
                        GachaItemRewardListWindow.OpenWindow(transform.parent.gameObject, slotInfo.additionalBoxInfo.prizeList, gachaStatus.gachas[0].additionalBoxHistory);
                    };
                }
                else if (onClickDetailBanner != null)
                {
                    _banner.onClick = () =>
                    {
                        onClickDetailBanner(gachaStatus.detailBanner, gachaStatus.gachaSeriesId);
                    };
                }

                _banner.gameObject.SetActive(true);
                // The image loads asynchronously; _UpdateBannerTexture then sizes the banner and
                // grows _infoContainer.
                StartCoroutine(DalnomexBannerUtility.LoadImage(gachaStatus.detailBanner.imagePath, _UpdateBannerTexture));
            }
            else
            {
                _banner.gameObject.SetActive(false);
                // Without a detail banner the container collapses to zero height, so it takes no
                // space.
                _bannerContainer.height = 0;
            }

            // Buttons are set up before the one-frame wait; the balloon and the possession box are
            // filled after it.
            SetButtons(gachaInfo.gachaType, gachaStatus);

            yield return null; // 1フレーム待たないとリサイズされていないUILabelの値が入ってしまう

            _SetPromotionInfo(gachaInfo, gachaStatus);

            // The held-item box always uses the first gacha's consumptions, whichever button that
            // gacha is assigned to.
            _possessionBox.SetPossesionInfo(gachaInfo.gachaType, gachaStatus.gachas[0].consumptions);

            ChangeRecommendCharacter(gachaData.SelectedCardInfo);
        }

        public void ChangeRecommendCharacter(CardInfo cInfo)
        {
            // The zoom collider is off while the card is replaced; the card show animation or
            // SetActionEnabled turns it back on.
            _cardZoomBtn.enabledCollider = false;
            _headline.SetUpModules(cInfo);
            if (_cardTexture == null)
            {
                _cardTexture = CardTexture.Create(_cardContainer.gameObject, cInfo, null);
                _cardTexture.SetDepth(_cardContainer.depth);
            }
            else
            {
                _cardTexture.UpdateCard(cInfo, null);
            }
            // The size is refitted to the container both on creation and on update.
            _cardTexture.SetSize(_cardContainer);

            if (OnChangeRecommendCard != null)
                OnChangeRecommendCard(cInfo);

            _skillIconBox.SetupSkillIcons(cInfo);
        }

        /// <summary>
        /// スクロールを初期位置に戻す
        /// </summary>
        public void ResetPosition()
        {
            _scrl.ResetPosition();
        }

        /// <summary>
        /// アニメーション関連の表示をリセット
        /// </summary>
        public void ResetAnimation()
        {
            _scrl.ResetPosition();

            // Restores full opacity and the centered position of the page widget, undoing any
            // slide or fade applied to it.
            _widget.alpha = 1f;
            _widget.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// バナー情報に基づき、表示するバナーが切り替わる
        /// </summary>
        private void _SetPromotionInfo(GachaSeriesInfo seriesInfo, UserNormalGachaInfo gachaStatus)
        {
            // Combined types show the campaign text on the daily button instead of either balloon,
            // and hide both balloons.
            if (seriesInfo.gachaType == GameEnum.GachaType.COMBINE || seriesInfo.gachaType == GameEnum.GachaType.COMPLEX_LIMITED)
            {
                _gachaDailyBtn.SetActiveCampaignInfo(!String.IsNullOrEmpty(seriesInfo.promotionText), seriesInfo.promotionText);
                _campaignObject.SetActive(false);
                _additionalRewardBaloon.SetActive(false);
                return;
            }
            else if (seriesInfo.gachaType == GameEnum.GachaType.LIMITED_COUNT)
            {
                GachaSlotInfo slotInfo = DalnomexDataManager.GetMaster().GetGachaSlotInfo(gachaStatus.gachas[0].gachaId);
                // For limited-count gachas the first slot decides. A non-zero step shows STEP when
                // a reward exists, or NEXT when a next slot is named; if neither applies, both
                // balloons end up hidden.
                bool hasReward = HasAdditionalRewawrd(slotInfo);

                if (slotInfo.step != 0)
                {
                    if (hasReward)
                    {
                        SetRewardBaloon(AdditionalRewardBaloon.BaloonType.STEP, slotInfo, gachaStatus.gachas[0]);
                        return;
                    }
                    else if (!String.IsNullOrEmpty(slotInfo.nextAdditionalRewardGachaId))
                    {
                        SetRewardBaloon(AdditionalRewardBaloon.BaloonType.NEXT, slotInfo, gachaStatus.gachas[0]);
                        return;
                    }
                }
                else
                {
                    // With step 0 the order is box first, then normal reward, both skipped once
                    // the user has already drawn, and finally the promotion text.
                    if (HasAdditionalBoxReward(slotInfo) && gachaStatus.gachas[0].errCode != GameEnum.GachaErrCode.ALREADY_DREW)
                    {
                        SetRewardBaloon(AdditionalRewardBaloon.BaloonType.BOX, slotInfo, gachaStatus.gachas[0]);
                        return;
                    }
                    else if (hasReward && gachaStatus.gachas[0].errCode != GameEnum.GachaErrCode.ALREADY_DREW)
                    {
                        SetRewardBaloon(AdditionalRewardBaloon.BaloonType.NORMAL, slotInfo, gachaStatus.gachas[0]);
                        return;
                    }
                    else if (gachaStatus.gachas[0].drawRemainCount != 0 && !String.IsNullOrEmpty(seriesInfo.promotionText))
                    {
                        // The promotion text is a format string that receives the remaining draw
                        // count, so a text containing {0} with 3 draws left shows 3 there. This
                        // branch is skipped when no draws remain.
                        SetTextBaloon(String.Format(seriesInfo.promotionText, gachaStatus.gachas[0].drawRemainCount));
                        return;
                    }
                }
            }
            else if (gachaStatus.gachas.Count == 1)
            {
                // Other types use a balloon only when there is exactly one gacha. The priority is
                // box, then specified, then normal reward, then plain promotion text, and the
                // reward cases are skipped after the user has already drawn.
                GachaSlotInfo slotInfo = DalnomexDataManager.GetMaster().GetGachaSlotInfo(gachaStatus.gachas[0].gachaId);

                if (HasAdditionalBoxReward(slotInfo) && gachaStatus.gachas[0].errCode != GameEnum.GachaErrCode.ALREADY_DREW)
                {
                    SetRewardBaloon(AdditionalRewardBaloon.BaloonType.BOX, slotInfo, gachaStatus.gachas[0]);
                    return;
                }
                else if (HasSpecifiedAdditionalRewawrd(slotInfo) && gachaStatus.gachas[0].errCode != GameEnum.GachaErrCode.ALREADY_DREW)
                {
                    SetRewardBaloon(AdditionalRewardBaloon.BaloonType.SPEIFIED, slotInfo, gachaStatus.gachas[0]);
                    return;
                }
                else if (HasAdditionalRewawrd(slotInfo) && gachaStatus.gachas[0].errCode != GameEnum.GachaErrCode.ALREADY_DREW)
                {
                    SetRewardBaloon(AdditionalRewardBaloon.BaloonType.NORMAL, slotInfo, gachaStatus.gachas[0]);
                    return;
                }
                else if (!String.IsNullOrEmpty(seriesInfo.promotionText))
                {
                    SetTextBaloon(seriesInfo.promotionText);
                    return;
                }
            }

            // Reached when no branch returned, including multi-gacha pages and limited-count slots
            // with nothing to show; both balloons are hidden.
            _campaignObject.SetActive(false);
            _additionalRewardBaloon.SetActive(false);
        }

        private bool HasSpecifiedAdditionalRewawrd(GachaSlotInfo info)
        {
            // True when the slot names a custom balloon texture, which selects the SPEIFIED
            // layout.
            return !String.IsNullOrEmpty(info.additionalRewardOption.resourceId);
        }

        private bool HasAdditionalBoxReward(GachaSlotInfo info)
        {
            // A box counts only when it exists and lists at least one prize.
            return info.additionalBoxInfo != null && info.additionalBoxInfo.prizeList.Count > 0;
        }

        private bool HasAdditionalRewawrd(GachaSlotInfo info)
        {
            // Requires the normal list to be present and, according to RewardHelper, to contain a
            // reward.
            return info.additionalReward.normal != null && RewardHelper.HasReward(info.additionalReward.normal);
        }

        private void SetTextBaloon(string text)
        {
            // The text and reward balloons exclude each other; each setter hides the other one.
            _campaignInfoLabel.text = text;
            _campaignObject.SetActive(true);
            _additionalRewardBaloon.SetActive(false);
        }

        private void SetRewardBaloon(AdditionalRewardBaloon.BaloonType baloonType, GachaSlotInfo info, UserGachaSlotInfo userInfo)
        {
            _campaignObject.SetActive(false);
            _additionalRewardBaloon.SetBaloon(baloonType, info, userInfo);
        }

        public Sequence GetCardHideAnimation()
        {
            // Fades out the headline, every fade widget and the model; the tweens are joined, so
            // they run in parallel.
            Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeOut(_headline.Panel);
            foreach (var w in _fadeInWidgets)
            {
                seq.Join(DalnomexCommonAnimation.CommonTransition.FadeOut(w));
            }
            seq.Join(DalnomexCommonAnimation.CommonTransition.FadeOut(_modelTexture));
            return seq;
        }

        public Sequence GetCardShowAnimation()
        {
            // Mirrors the hide animation but does not fade the model in; the appended callback
            // turns the zoom collider on only after all the fades have finished.
            Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeIn(_headline.Panel);
            foreach (var w in _fadeInWidgets)
            {
                seq.Join(DalnomexCommonAnimation.CommonTransition.FadeIn(w));
            }
            seq.AppendCallback(() =>
            {
                _cardZoomBtn.enabledCollider = true;
            });
            return seq;
        }

        public IEnumerator OpenContent(AnimationType type)
        {
            _scrl.ResetPosition();
            _widget.transform.localPosition = Vector3.zero;
            // IMMIDIATE only resets the position and returns, skipping the show animation and
            // therefore the collider re-enable.
            if (type == AnimationType.IMMIDIATE)
            {
                yield break;
            }
            // SWIPE_LEFT enters from the right edge and the other swipe from the left; the close
            // animation uses the opposite mapping, so the page leaves in the swipe direction.
            Vector3 startPos = type == AnimationType.SWIPE_LEFT ? _contentHideRight : _contentHideLeft;
            Sequence seq = DalnomexCommonAnimation.CommonTransition.SpecifiedSlideIn(_widget, startPos);
            seq.Append(GetCardShowAnimation());
            seq.Play();

            yield return seq.WaitForCompletion();
        }

        public void CloseContent(AnimationType type, Action callback)
        {
            // The collider is turned off first, so the card cannot be zoomed while it slides out.
            // A second call before the first finishes replaces the stored callback.
            _cardZoomBtn.enabledCollider = false;
            _onCloseContentFinished = callback;
            StartCoroutine(_CloseAnimation(type));
        }

        private IEnumerator _CloseAnimation(AnimationType type)
        {
            Vector3 dstPos = type == AnimationType.SWIPE_LEFT ? _contentHideLeft : _contentHideRight;
            Sequence seq = DalnomexCommonAnimation.CommonTransition.SpecifiedSlideOut(_widget, dstPos);

            yield return seq.Play().WaitForCompletion();

            if (_onCloseContentFinished != null)
            {
                // Cleared after it runs, so the callback fires once per close.
                _onCloseContentFinished();
                _onCloseContentFinished = null;
            }
        }

        private void SetButtons(GameEnum.GachaType gachaType, UserNormalGachaInfo gachaStatus)
        {
            // index is the position of the first regular gacha in gachas. Combined types give
            // gachas[0] to the daily button, so the left button gets gachas[1] and the right
            // button gets gachas[2] when there are more than two. Other types give gachas[0] to
            // the left button and gachas[1] to the right button when there are at least two.
            int index = 0;

            if (gachaType == GameEnum.GachaType.COMBINE || gachaType ==  GameEnum.GachaType.COMPLEX_LIMITED)
            {
                _gachaDailyBtn.SetActive(true);
                _gachaDailyBtn.SetGachaButtonInfo(gachaStatus.gachas[0], true);
                index = 1;

            }
            else
            {
                _gachaDailyBtn.SetActive(false);
            }

            if (gachaStatus.gachas.Count > index + 1)
            {
                _gachaRightBtn.SetActive(true);
                _gachaRightBtn.SetGachaButtonInfo(gachaStatus.gachas[index + 1], false);
            }
            else
            {
                _gachaRightBtn.SetActive(false);
            }

            // The left button is always set up and reads gachas[index], so gachas needs at least
            // index + 1 entries.
            _gachaLeftBtn.SetGachaButtonInfo(gachaStatus.gachas[index], true);
        }

        public void SetGachaOnceBtn(Action<GachaFireButton> action)
        {
            _gachaLeftBtn.ClickAction = action;
        }

        public void SetGachaSetBtn(Action<GachaFireButton> action)
        {
            _gachaRightBtn.ClickAction = action;
        }

        public void SetGachaDailyBtn(Action<GachaFireButton> action)
        {
            _gachaDailyBtn.ClickAction = action;
        }

        public void SetChangeCardBtn(Action action)
        {
            _changeCardBtn.onClick = action;
        }

        public void SetCardDetailBtn(Action action)
        {
            _cardDetailBtn.onClick = action;
        }

        public void SetRewardListBtn(Action action)
        {
            _rewardListBtn.onClick = action;
        }

        public void SetFixedRewardListBtn(Action action)
        {
            _fixedRewardListBtn.onClick = action;
        }

        public void SetChangeCardBtnActive(bool active)
        {
            _changeCardBtn.gameObject.SetActive(active);
        }

        public void SetChangeCardBtnAlpha(float alpha)
        {
            _changeCardBtn.widget.alpha = alpha;
        }

        public void ShowModel()
        {
            Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeIn(_modelTexture);
            seq.Play();
        }

        public void HideModel()
        {
            Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeOut(_modelTexture);
            seq.Play();
        }

        private void _UpdateBannerTexture(Texture2D texture, bool success)
        {
            // Any previous banner texture is destroyed before the new one is stored.
            if (_texture2D != null)
            {
                DestroyBanner();
            }

            _texture2D = texture;
            _bnrImage.mainTexture = texture;
            _bnrImage.MakePixelPerfect();

            // Integer arithmetic scales the height by BANNER_WIDTH / 640. Example: a texture 320
            // high gives 552*320/640 = 276, the container becomes 22 + 276 = 298, and
            // _infoContainer grows by 298.
            int height = BANNER_WIDTH * texture.height / 640;
            _bnrImage.width = BANNER_WIDTH;
            _bnrImage.height = height;
            _bannerContainer.height = BANNER_CONTAINER_ADD_HEIGHT + height;
            _infoContainer.height += _bannerContainer.height;
        }

        public void DestroyBanner()
        {
            if (_texture2D != null)
            {
                // DestroyImmediate frees the texture at once rather than at the end of the frame.
                DestroyImmediate(_texture2D);
            }
        }
    }

    /// <summary>
    /// Daily variant of the fire button; it can show campaign text and collapses its widget when
    /// hidden.
    /// </summary>
    public class GachaDailyFireButton : GachaFireButton
    {
        [SerializeField] private UISprite _campaignContainer;
        [SerializeField] private UILabel _campaignInfo;
        [SerializeField] private UIWidget _buttonWidget;

        /// <summary>
        /// Text is written only when the label is shown; hiding it keeps the previous text.
        /// </summary>
        public void SetActiveCampaignInfo(bool active, string text)
        {
            if (active)
            {
                _campaignInfo.text = text;
                _campaignContainer.gameObject.SetActive(true);
            }
            else
            {
                _campaignContainer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sets the widget height together with visibility: 90 when shown and 0 when hidden.
        /// </summary>
        public override void SetActive(bool active)
        {
            if (active)
            {
                gameObject.SetActive(true);

                _buttonWidget.height = 90;
            }
            else
            {
                gameObject.SetActive(false);
                _buttonWidget.height = 0;
            }
        }
    }
}
