/*
 * Drives the limit break screen's widgets for one chosen base card: it shows the owned card count
 * and luna, then switches between an empty state and a card-registered state. SetUp() with no
 * argument shows the pulsing empty frame and resets every sub-controller. SetUp(userCard) stops
 * that pulse, builds or updates the base thumbnail, fills up to four material slots from master
 * data for the card's current phase, and tints the shared widgets with the card's attribute color.
 * The material and luna checks are stored in itemStatus and lunaStatus, which SetExecuteButton
 * combines to enable or dim the execute button.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Card
{
    /// <summary>
    /// リミットブレイクホーム画面のUI制御
    /// </summary>
    public class CardLimitBreakUIController : MonoBehaviour
    {
        /// <summary>
        /// Result of a requirement check; NONE means nothing was evaluated and, like ENOUGH, does
        /// not block the execute button.
        /// </summary>
        public enum CONDITION_STATUS
        {
            NONE,
            SHORT,
            ENOUGH,
        }

        /// <summary>
        /// Alpha applied to the execute button and its cost area while the button cannot be
        /// pressed.
        /// </summary>
        private const float INACTIVE_ALPHA = 0.3f;

        /// <summary>
        /// Widgets recolored together by SetUIColor: grey with no base card, the attribute color
        /// once one is set.
        /// </summary>
        [SerializeField]private List<UIWidget> changeColorWidgets = new List<UIWidget>();

        [SerializeField]
        private CardLimitBreakDisplay display = null;

        [SerializeField]
        private UIWidget frame = null;

        [SerializeField]
        private GameObject baseCard = null;
        /// <summary>
        /// Created on first use in LoadBaseTexture and reused for later base cards; its button
        /// callbacks are wired in SetUp(userCard).
        /// </summary>
        private DalnomexThumbnailController baseCardThumb = null;

        [SerializeField]
        private UILabel haveMemberLabel = null;

        [SerializeField]
        private CardLimitBreakMaxLvController maxLvController = null;

        [SerializeField]
        private CardLimitBreakPhaseController phaseController = null;

        /// <summary>
        /// SetUpMaterial indexes these slots from 0 to 3, so the list must hold at least as many
        /// controllers as the phase lists items, up to four.
        /// </summary>
        [SerializeField]
        private List<CardLimitMaterialController> materials = null;

        [SerializeField]
        private DalnomexButtonBase limitBreakButton = null;
        [SerializeField]
        private UIWidget limitBreakLunaBase = null;
        [SerializeField]
        private UILabel limitBreakLuna = null;
        [SerializeField]
        private UILabel userLunaText = null;

        private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(0x87, 0x9a, 0xa1, 0xff);

        /// <summary>
        /// Looping fade on the empty frame; only one runs at a time because RegisterFadeAnimation
        /// kills the previous one first.
        /// </summary>
        private Sequence _seq;

        public CONDITION_STATUS itemStatus { get; private set; } = CONDITION_STATUS.NONE;
        public CONDITION_STATUS lunaStatus { get; private set; } = CONDITION_STATUS.NONE;

        private readonly string NONE_TEXT = "- - -";

        public void Initialize()
        {
            // Shows owned cards over the card limit, for example 45/100.
            haveMemberLabel.text = string.Empty +
            DalnomexDataManager.GetUser().GetUserCardsCount() + "/" + DalnomexDataManager.GetUser().cardLimit;
            userLunaText.text = Utility.ConvertLunaText(DalnomexDataManager.GetUser().luna);
        }

        /// <summary>
        /// 素体登録前の初期化
        /// </summary>
        public void SetUp()
        {
            frame.gameObject.SetActive(true);
            baseCard.SetActive(false);

            // 総フェイズなし
            maxLvController.Set();
            // 限界突破フェイズなし
            phaseController.Set();

            ResetAllMaterials();
            SetUIColor(UNDEFINED_ATTRIBUTE_COLOR);
            // Starts the looping fade on the empty frame; it keeps running until SetUp(userCard)
            // kills it.
            RegisterFadeAnimation(frame);

            limitBreakLuna.text = NONE_TEXT;
            DefaultLunaUI();

            // Clears results left over from a previous base card.
            itemStatus = CONDITION_STATUS.NONE;
            lunaStatus = CONDITION_STATUS.NONE;
        }

        /// <summary>
        /// 素体として登録
        /// </summary>
        /// <param name="userCard"></param>
        public void SetUp(Network.UserCardInfo userCard)
        {
            if (_seq != null)
            {
                _seq.Kill();
                _seq = null;
            }
            // Resets the slots and the button first, so a phase with fewer items, or an early
            // return in SetUpMaterial, leaves the slots empty and the button disabled.
            ResetAllMaterials();
            DefaultLunaUI();
            limitBreakLuna.text = NONE_TEXT;

            frame.gameObject.SetActive(false);
            baseCard.SetActive(true);

            maxLvController.Set(userCard);
            phaseController.Set(userCard);
            // Must run before the button wiring below, because on the first call it is what
            // creates baseCardThumb.
            LoadBaseTexture(userCard);
            SetUpMaterial(userCard);

            // ベース素体の挙動(CardDisplayと同義)
            baseCardThumb.button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
            baseCardThumb.button.onClick = () =>
            {
                display.ClickBaseCard();
            };
            baseCardThumb.button.onLongPress = () =>
            {
                display.LongPressBaseCard();
            };
            // ATTRIBUTE_COLOR is indexed by the master card's attribute value.
            SetUIColor(GameDefine.ATTRIBUTE_COLOR[userCard.masterCard.attribute]);
        }

        /// <summary>
        /// Reads the master consumption entry for the card's current phase, fills the material
        /// slots, sets itemStatus and lunaStatus, and finishes with SetExecuteButton; the early
        /// returns skip all of this and leave the button in its disabled default state.
        /// </summary>
        private void SetUpMaterial(Network.UserCardInfo userCard)
        {
            // マテリアルセットアップ
            if (userCard.phase >= 2)
            {
                // 非有効値
                return;
            }
            var mat = DalnomexDataManager.GetMaster().GetCardMaterial(userCard.masterCard.material);
            if (mat == null)
            {
                UnityEngine.Debug.LogWarning("Not Find Material:" + userCard.masterCard.material);
                return;
            }
            itemStatus = CONDITION_STATUS.NONE;
            lunaStatus = CONDITION_STATUS.NONE;

            // Indexed by phase, which is below 2 after the check above.
            var item = mat.phaseConsumption[userCard.phase].item;
            var point = mat.phaseConsumption[userCard.phase].point;

            int needLuna = 0;

            // With no items, itemStatus stays NONE, which SetExecuteButton treats as satisfied.
            if (item != null && item.Length > 0)
            {
                // Fills at most four slots; items past the fourth are ignored, and slots past
                // item.Length keep their reset look.
                for (var i = 0; i < 4; i++)
                {
                    if (item.Length <= i)
                    {
                        continue;
                    }
                    var m = materials[i];
                    var mData = item[i];
                    var uitem = DalnomexDataManager.GetUser().GetUserItem(mData.item_id);
                    var userHave = uitem != null ? uitem.quantity : 0;
                    m.Set(DalnomexDataManager.GetMaster().GetItemInfo(mData.item_id), userHave, mData.quantity);

                    // SHORT sticks: with have 3 / need 2 and then have 1 / need 5, the first item
                    // sets ENOUGH, the second sets SHORT, and later items cannot undo it.
                    if (itemStatus != CONDITION_STATUS.SHORT)
                    {
                        itemStatus = userHave < mData.quantity ? CONDITION_STATUS.SHORT : CONDITION_STATUS.ENOUGH;
                    }
                }
            }

            if (point != null && point.Length > 0)
            {
                foreach (var po in point)
                {
                    // Only LUNA points count; if several LUNA entries exist, needLuna ends up as
                    // the last one's quantity.
                    if (po.type == GameEnum.PointType.LUNA)
                    {
                        needLuna = (int)po.quantity;
                        if (lunaStatus != CONDITION_STATUS.SHORT)
                        {
                            lunaStatus = DalnomexDataManager.GetUser().luna < needLuna ? CONDITION_STATUS.SHORT : CONDITION_STATUS.ENOUGH;
                        }
                    }
                }
            }

            SetExecuteButton(needLuna);
        }

        /// <summary>
        /// Destroys the base thumbnail object and lets each material slot run its own cleanup.
        /// </summary>
        public void DisableTask()
        {
            if (baseCardThumb != null)
            {
                UnityEngine.GameObject.Destroy(baseCardThumb.gameObject);
            }

            foreach (var m in materials)
            {
                m.DisableTask();
            }
        }

        private void ResetAllMaterials()
        {
            foreach (var m in materials)
            {
                m.Set();
            }
        }

        private void LoadBaseTexture(Network.UserCardInfo userCard)
        {
            if (baseCardThumb == null) {
                baseCardThumb = DalnomexThumbnailController.Create(baseCard, DalnomexThumbnailController.ThumbSize.SIZE_L);
                baseCardThumb.UpdateCard(userCard);
                baseCardThumb.SetDepthWithRoot(3);
            } else {
                baseCardThumb.UpdateCard(userCard);
            }
        }


        public void RegisterFadeAnimation(UIWidget ui)
        {
            if (_seq != null)
            {
                _seq.Kill();
            }
            _seq = DalnomexCommonAnimation.LoopFadeAnim(ui);
            _seq.Play();
        }


        private void SetUIColor(Color color)
        {
            foreach (var w in changeColorWidgets)
            {
                w.color = color;
            }
        }

        /// <summary>
        /// Enables the button only when neither status is SHORT. Example: luna 500 against needLuna
        /// 1000 gives SHORT, so the button loses its collider, drops to INACTIVE_ALPHA, and the
        /// cost shows 1000 in pink.
        /// </summary>
        private void SetExecuteButton(int needLuna)
        {
            int userHave = DalnomexDataManager.GetUser().luna;

            bool isLunaEnough = lunaStatus != CONDITION_STATUS.SHORT;

            bool isConfirmEnabled = (itemStatus != CONDITION_STATUS.SHORT) && isLunaEnough;

            limitBreakButton.enabledCollider = isConfirmEnabled;
            limitBreakButton.widget.alpha = isConfirmEnabled ? 1f : INACTIVE_ALPHA;
            limitBreakLunaBase.alpha = isConfirmEnabled ? 1f : INACTIVE_ALPHA;

            limitBreakLuna.text = string.Empty + needLuna;
            // Colors by a plain comparison, so a cost of 0, or luna equal to the cost, shows
            // white.
            DalnomexLabelColor.UpdateLabelColor(limitBreakLuna, userHave >= needLuna ? DalnomexLabelColor.ColorType.NORMAL_WHITE2_NUM : DalnomexLabelColor.ColorType.DANGER_PINK1_NUM);

            // Keeps the cost area fully opaque when luna is short, so the pink shortfall stays
            // readable while the button is dimmed.
            if (!isLunaEnough)
            {
                limitBreakLunaBase.alpha = 1f;
            }
        }

        private void ShortLunaUI()
        {
            limitBreakButton.enabledCollider = false;
            limitBreakButton.widget.alpha = INACTIVE_ALPHA;
            limitBreakLunaBase.alpha = 1f;
            DalnomexLabelColor.UpdateLabelColor(limitBreakLuna, DalnomexLabelColor.ColorType.DANGER_PINK1_NUM);
        }

        private void EnoughLunaUI()
        {
            limitBreakButton.enabledCollider = true;
            limitBreakButton.widget.alpha = 1f;
            limitBreakLunaBase.alpha = 1f;
            DalnomexLabelColor.UpdateLabelColor(limitBreakLuna, DalnomexLabelColor.ColorType.NORMAL_WHITE2_NUM);
        }

        /// <summary>
        /// Empty state: the button is disabled and dimmed, and the cost is reset to NONE_TEXT in
        /// white.
        /// </summary>
        private void DefaultLunaUI()
        {
            limitBreakButton.enabledCollider = false;
            limitBreakButton.widget.alpha = INACTIVE_ALPHA;
            limitBreakLunaBase.alpha = INACTIVE_ALPHA;
            limitBreakLuna.text = NONE_TEXT;
            DalnomexLabelColor.UpdateLabelColor(limitBreakLuna, DalnomexLabelColor.ColorType.NORMAL_WHITE2_NUM);
        }

        private void ShortItemUI()
        {
            limitBreakButton.enabledCollider = false;
            limitBreakButton.widget.alpha = INACTIVE_ALPHA;
        }
    }
}
