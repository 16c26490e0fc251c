/*
 * Builds the content panel of the box gacha top screen: an asynchronously loaded banner, the round
 * and remaining-count labels, a row of special prize cells laid out left to right, the draw
 * buttons, the possession display and the skip button. The owning display calls SetGachaBanner and
 * then polls IsBgLoaded. It also calls SetGachaInfo with the current and previous box state, and
 * that call rebuilds every prize cell from scratch. A cell whose prize ran out between the two
 * states is built with a pending stamp, which StartPrizeAnimations plays later. Both button clicks
 * are forwarded to actions that the owner assigns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;

namespace Home.Gacha
{
    public class BoxGachaContentView : MonoBehaviourExtend
    {
        /// <summary>
        /// Height given to the prize container after layout; the container's width is computed from
        /// the number of prizes.
        /// </summary>
        private const int PRIZE_CONTENT_HEIGHT = 188;
        /// <summary>
        /// Gap placed before the first cell, between cells and after the last cell.
        /// </summary>
        private const int PRIZE_MARGIN = 22;

        [SerializeField] private UILabel _title;
        [SerializeField] private UILabel _boxStatus;
        [SerializeField] private UITexture _bgImage;
        [SerializeField] private UILabel _detailBtnLabel;

        [SerializeField] private GachaFireButton _gachaOnceBtn;
        [SerializeField] private GachaFireButton _gachaMultiBtn;
        [SerializeField] private PossessionBox _possession;
        [SerializeField] private DalnomexButtonBase _rewardListBtn;
        [SerializeField] private DalnomexButtonBase _skipGachaBtn;

        [SerializeField] private UIWidget _prizeContainer;
        [SerializeField] private BoxGachaPrize _prizePrefab;
        [SerializeField] private UILabel _description;
        [SerializeField] private UILabel _skipBtnLabel;

        /// <summary>
        /// Texture from the last successful banner load, kept so BgImageClear can destroy it.
        /// </summary>
        private Texture2D _bgImageTexture;
        private UIWidget _widget;

        /// <summary>
        /// False from BgImageClear until the banner load ends, whether it succeeded or not, so a
        /// caller waiting on IsBgLoaded never stalls on a failed load.
        /// </summary>
        private bool _isBgLoaded;

        private List<BoxGachaPrize> _prizes = new List<BoxGachaPrize>();

        public Action OnClickRewardListBtn { get; set; }
        public Action OnClickSkipBtn { get; set; }

        public bool IsBgLoaded {
            get { return _isBgLoaded; }
        }

        /// <summary>
        /// Fetched through WeakAddComponent on first use and cached afterwards; the display fades
        /// the whole view through this widget's alpha while it rebuilds.
        /// </summary>
        public UIWidget widget {
            get {
                if (_widget == null) {
                    _widget = WeakAddComponent<UIWidget>(this.gameObject);
                }
                return _widget;
            }
        }

        void Start()
        {
            _rewardListBtn.onClick = OnClickListOpenBtn;
            _skipGachaBtn.onClick = OnClickSkipOpenBtn;
            _prizes.Clear();
        }

        /// <summary>
        /// Destroys the previous texture and resets the loaded flag before starting a new load; a
        /// null or empty path counts as loaded at once, with no image.
        /// </summary>
        public void SetGachaBanner(string imagePath)
        {
            BgImageClear();

            if (string.IsNullOrEmpty(imagePath)) {
                _isBgLoaded = true;
                return;
            }

            StartCoroutine(DalnomexBannerUtility.LoadImage(
                imagePath,
                (Texture2D tex, bool success) => {
                    // Set before the success check so that a failed load still ends the wait; on
                    // failure no texture is assigned and only an error is logged.
                    _isBgLoaded = true;
                    if (!success) {
                        Debug.LogError("Boxgacha image banner not found. " + imagePath);
                        return;
                    }
                    _bgImageTexture = tex;
                    _bgImage.mainTexture = _bgImageTexture;
                }
            ));
        }

        /// <summary>
        /// Has no waits, so when started through StartCoroutine it finishes all its work on the
        /// first step. It clears the old cells, then fills the labels, prize row, buttons and skip
        /// state from gachaStatus. beforeStatus may be null and is only used to find prizes that
        /// just ran out.
        /// </summary>
        public IEnumerator SetGachaInfo(Network.UserBoxgachaInfo gachaStatus, Network.UserBoxgachaInfo beforeStatus)
        {
            PrizeListClear();

            _title.text = Localize.Get("gacha_box.round.title", gachaStatus.currentGachaIndex);
            _detailBtnLabel.text = Localize.Get("gacha_box.reward_list_button.label", gachaStatus.currentGachaIndex);
            _boxStatus.text = Localize.Get("gacha_box.total_reward.value", gachaStatus.remainPrizeCount, gachaStatus.totalPrizeCount);

            if (gachaStatus.isLastRound) {
                _description.text = Localize.Get("gacha_box.mention_endress.message");
                _skipBtnLabel.text = Localize.Get("gacha_box.skip_button_endress.label");
            } else {
                _description.text = Localize.Get("gacha_box.mention.message");
                _skipBtnLabel.text = Localize.Get("gacha_box.skip_button.label");
            }

            // Running x offset from the container's left edge. With three cells of width 108 and a
            // margin of 22, the cells are anchored at 22, 152 and 282, and the final width is
            // 22+108+22+108+22+108+22 = 412.
            int contentLeft = 0;
            for (int i = 0; i < gachaStatus.specialPrizes.Count; i++) {
                contentLeft += PRIZE_MARGIN;
                bool hasAnim = false;
                // A stamp is queued only for a prize that had stock before and has none now; the
                // two lists are matched by index, so both states must list the same prizes in the
                // same order.
                if (beforeStatus != null) {
                    if (beforeStatus.specialPrizes[i].remaining > 0 && gachaStatus.specialPrizes[i].remaining == 0) {
                        hasAnim = true;
                    }
                }

                BoxGachaPrize itemCell = UnityEngine.Object.Instantiate(_prizePrefab);
                itemCell.SetPrizeItemInfo(gachaStatus.specialPrizes[i], i + 1, hasAnim);
                itemCell.MoveParentWithLocalTransform(_prizeContainer.gameObject);
                itemCell.SetLayer(_prizeContainer.gameObject.layer);
                itemCell.SetHorizonalAnchor(_prizeContainer.transform, contentLeft);
                _prizes.Add(itemCell);

                // The offset moves past the cell only after the cell is anchored at its left edge.
                contentLeft += itemCell.BoxWidth;
            }

            contentLeft += PRIZE_MARGIN;

            _prizeContainer.width = contentLeft;
            _prizeContainer.height = PRIZE_CONTENT_HEIGHT;
            _prizeContainer.MakePixelPerfect();

            // The multi-draw button always asks for at least two draws: a maxDrawCount of 10 gives
            // 10, while 0 or 1 gives 2.
            _gachaMultiBtn.SetGachaButtonInfo(gachaStatus, Mathf.Max(gachaStatus.maxDrawCount, 2));
            _gachaOnceBtn.SetGachaButtonInfo(gachaStatus, 1);

            _possession.SetPossesionInfo(gachaStatus.exchangeMaterialId, gachaStatus.exchangePossesionCount);

            // Skipping is offered only once no special prize remains; until then the button is
            // disabled and dimmed.
            if (gachaStatus.remainSpecialPrizeCount > 0) {
                _skipGachaBtn.Disable();
                _skipGachaBtn.widget.alpha = 0.6f;
            } else {
                _skipGachaBtn.Enabled();
                _skipGachaBtn.widget.alpha = 1f;
            }

            yield break;
        }

        public void StartPrizeAnimations()
        {
            for (int i = 0; i < _prizes.Count; i++) {
                _prizes[i].StartStampAnimation();
            }
        }

        /// <summary>
        /// Resets the loaded flag and destroys the texture this view loaded, if there is one.
        /// </summary>
        public void BgImageClear()
        {
            _isBgLoaded = false;
            if (_bgImageTexture != null) {
                Destroy(_bgImageTexture);
                _bgImageTexture = null;
            }
        }

        /// <summary>
        /// Runs before each rebuild and when the display is disabled; it destroys every cell's
        /// GameObject and empties the list.
        /// </summary>
        public void PrizeListClear()
        {
            if (_prizes.Count > 0) {
                foreach (BoxGachaPrize prize in _prizes) {
                    Destroy(prize.gameObject);
                }
            }
            _prizes.Clear();
        }

        /// <summary>
        /// Forwards the click to the owner's action, and does nothing if no action is assigned.
        /// </summary>
        private void OnClickListOpenBtn()
        {
            if (OnClickRewardListBtn != null) {
                OnClickRewardListBtn();
            }
        }

        private void OnClickSkipOpenBtn()
        {
            if (OnClickSkipBtn != null) {
                OnClickSkipBtn();
            }
        }
    }
}
