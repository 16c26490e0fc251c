/*
 * Shows a small balloon that describes an extra gacha reward, using one of five layouts chosen by
 * BaloonType. SetBaloon is the entry point. It first moves the step and item-name labels for the
 * chosen type, then Setup fills the labels and shows either a reward thumbnail (SetThumb) or a
 * loaded texture (SetTexture), and finally turns the whole object on. Setup keeps the slot info
 * and the user slot info it was given, so the box-detail button wired in Start can later open the
 * prize list with that same data.
 */
using System;
using TalsaRa;
using UnityEngine;

namespace Home.Gacha
{
    public class AdditionalRewardBaloon : MonoBehaviourExtend
    {
        /// <summary>
        /// Depth given to the thumbnail, relative to its root, when SetThumb first creates it.
        /// </summary>
        private const int THUMB_DEPTH = 16;

        [SerializeField] private UILabel _stepLabel;
        [SerializeField] private UILabel _itemNameLabel;
        [SerializeField] private UILabel _setLabel;
        [SerializeField] private GameObject _thumbRoot;
        [SerializeField] private TextureAssetLoader _textureLoader;
        [SerializeField] private GameObject _boxNumObject;
        [SerializeField] private UILabel _valueLabel;
        [SerializeField] private DalnomexButtonBase _boxDetailButton;

        [SerializeField] private GameObject _parent;

        /// <summary>
        /// Created lazily on the first SetThumb call and reused afterwards, so later SetBaloon
        /// calls only change the reward it shows.
        /// </summary>
        private DalnomexThumbnailController _thumb;
        /// <summary>
        /// Overwritten on each Setup call; SetBaloon with null info returns before Setup and leaves
        /// these unchanged. OnClickBoxDetailButton reads both fields.
        /// </summary>
        private Network.GachaSlotInfo _info;
        private Network.UserGachaSlotInfo _userSlotInfo;

        public enum BaloonType
        {
            NONE, NORMAL, STEP, NEXT, SPEIFIED, BOX
        }

        void Start()
        {
            // Bound once here rather than in each Setup; the button itself is only made visible
            // for the BOX type.
            _boxDetailButton.onClick = OnClickBoxDetailButton;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetBaloon(BaloonType baloonType, Network.GachaSlotInfo info, Network.UserGachaSlotInfo userSlotInfo)
        {
            // A null slot hides the balloon and skips both layout and content.
            if (info == null)
            {
                SetActive(false);
                return;
            }

            // Anchors are applied before content, so the labels are already in place for the new
            // type when it is shown; NONE leaves the anchors as they were, and Setup then hides
            // the balloon.
            SetLabelAnchor(baloonType);
            Setup(baloonType, info, userSlotInfo);
        }

        private void Setup(BaloonType baloonType, Network.GachaSlotInfo info, Network.UserGachaSlotInfo userSlotInfo)
        {
            this._info = info;
            this._userSlotInfo = userSlotInfo;
            // Each case sets every label and sub-object visibility explicitly, so switching types
            // on the same instance leaves nothing from the previous layout visible.
            switch (baloonType)
            {
                case BaloonType.NORMAL:
                    SetThumb(info.additionalReward);

                    _stepLabel.gameObject.SetActive(false);
                    // The name comes from the first reward in the normal list; STEP below does the
                    // same and also shows the step number.
                    _itemNameLabel.text = Network.RewardHelper.FindRewardNameByFirst(info.additionalReward.normal);
                    _setLabel.gameObject.SetActive(true);
                    _boxNumObject.SetActive(false);
                    _boxDetailButton.gameObject.SetActive(false);
                    break;
                case BaloonType.STEP:
                    SetThumb(info.additionalReward);

                    _stepLabel.gameObject.SetActive(true);
                    // The step number is passed to the localized format as a string argument.
                    _stepLabel.text = Localize.Get("gacha.step", new object[]{info.step.ToString()});
                    _itemNameLabel.text = Network.RewardHelper.FindRewardNameByFirst(info.additionalReward.normal);
                    _setLabel.gameObject.SetActive(true);
                    _boxNumObject.SetActive(false);
                    _boxDetailButton.gameObject.SetActive(false);
                    break;
                case BaloonType.NEXT:
                    // The next-step balloon shows no thumbnail. The texture loader is hidden here
                    // so no previously loaded image remains visible.
                    _thumbRoot.SetActive(false);
                    _textureLoader.gameObject.SetActive(false);
                    // The label names the step of the slot referenced by
                    // nextAdditionalRewardGachaId, which is looked up in master data.
                    Network.GachaSlotInfo nextSlotInfo = DalnomexDataManager.GetMaster().GetGachaSlotInfo(info.nextAdditionalRewardGachaId);

                    _stepLabel.gameObject.SetActive(true);
                    _stepLabel.text = Localize.Get("gacha.step", new object[] {info.step.ToString()});
                    _itemNameLabel.text = Localize.Get("gacha.step.nextget", new object[] {nextSlotInfo.step.ToString()});
                    _setLabel.gameObject.SetActive(false);
                    _boxNumObject.SetActive(false);
                    _boxDetailButton.gameObject.SetActive(false);
                    break;
                case BaloonType.SPEIFIED:
                    // A non-empty resourceId shows a custom texture; when it is empty, SetTexture
                    // returns false and the regular reward thumbnail is used instead. BOX below
                    // follows the same fallback.
                    if (!SetTexture(info.additionalRewardOption.resourceId))
                    {
                        SetThumb(info.additionalReward);
                    }

                    _stepLabel.gameObject.SetActive(false);
                    _itemNameLabel.text = info.additionalRewardOption.balloonText;
                    _setLabel.gameObject.SetActive(false);
                    _boxNumObject.SetActive(false);
                    _boxDetailButton.gameObject.SetActive(false);
                    break;
                case BaloonType.BOX:
                    if (!SetTexture(info.additionalBoxInfo.resourceId))
                    {
                        SetThumb(info.additionalReward);
                    }

                    _stepLabel.gameObject.SetActive(false);
                    _itemNameLabel.text = info.additionalBoxInfo.balloonText;
                    _setLabel.gameObject.SetActive(false);
                    _boxNumObject.SetActive(true);

                    // Remaining count is the total prize quantity minus the counts already given
                    // in the user's history. Example: prize quantities 5 and 10 give 15, history
                    // counts 3 and 1 give 4, so the label receives 11 and 15.
                    int totalNum = 0;
                    foreach (Network.GachaAdditionalBoxPrizeInfo item in info.additionalBoxInfo.prizeList)
                    {
                        totalNum += item.quantity;
                    }

                    int giftNum = 0;
                    foreach (Network.UserGachaAdditionalBoxHistory item in userSlotInfo.additionalBoxHistory)
                    {
                        giftNum += item.count;
                    }

                    _valueLabel.text = Localize.Get("common.frac", new object[] { totalNum - giftNum, totalNum });
                    _boxDetailButton.gameObject.SetActive(true);
                    break;
                // NONE and any unknown value hide the balloon and return before the final
                // SetActive(true).
                default:
                    SetActive(false);
                    return;
            }

            SetActive(true);
        }

        /// <summary>
        /// Only the absolute offsets of existing anchors change. NEXT, which shows no thumbnail,
        /// moves the item name left to 26 instead of 86; NONE changes nothing.
        /// </summary>
        private void SetLabelAnchor(BaloonType baloonType)
        {
            switch (baloonType)
            {
                case BaloonType.NORMAL:
                    _itemNameLabel.leftAnchor.absolute = 86;
                    _itemNameLabel.topAnchor.absolute = -35;
                    _itemNameLabel.bottomAnchor.absolute = -55;
                    break;
                case BaloonType.STEP:
                    _stepLabel.topAnchor.absolute = -16;
                    _stepLabel.bottomAnchor.absolute = -38;
                    _itemNameLabel.leftAnchor.absolute = 86;
                    _itemNameLabel.topAnchor.absolute = -38;
                    _itemNameLabel.bottomAnchor.absolute = -58;
                    break;
                case BaloonType.NEXT:
                    _stepLabel.topAnchor.absolute = -24;
                    _stepLabel.bottomAnchor.absolute = -44;
                    _itemNameLabel.leftAnchor.absolute = 26;
                    _itemNameLabel.topAnchor.absolute = -50;
                    _itemNameLabel.bottomAnchor.absolute = -70;
                    break;
                case BaloonType.SPEIFIED:
                    _itemNameLabel.leftAnchor.absolute = 86;
                    _itemNameLabel.topAnchor.absolute = -13;
                    _itemNameLabel.bottomAnchor.absolute = -79;
                    break;
                case BaloonType.BOX:
                    _itemNameLabel.leftAnchor.absolute = 86;
                    _itemNameLabel.topAnchor.absolute = -13;
                    _itemNameLabel.bottomAnchor.absolute = -40;
                    break;
            }
        }

        /// <summary>
        /// Shows the thumbnail root and hides the texture loader, so exactly one image source is
        /// visible.
        /// </summary>
        private void SetThumb(Dalnomex.Api.RewardDto dto)
        {
            _thumbRoot.SetActive(true);
            _textureLoader.gameObject.SetActive(false);

            if (_thumb == null)
            {
                // Created once with small size, background, fixed depth and the detail window
                // enabled; these settings are not reapplied on later calls.
                _thumb = DalnomexThumbnailController.Create(_thumbRoot, DalnomexThumbnailController.ThumbSize.SIZE_S);
                _thumb.ActiveBackground(true);
                _thumb.SetDepthWithRoot(THUMB_DEPTH);
                _thumb.ActiveDetailWindow(true);
            }
            // Both updates run on every call, so the thumbnail follows the reward just passed in.
            _thumb.UpdateReward(dto);
            _thumb.UpdateRewardExpand(dto);
        }

        /// <summary>
        /// Returns whether a texture is used. It returns true as soon as the load has been
        /// requested; nothing here waits for the load to finish.
        /// </summary>
        private bool SetTexture(string resourceId)
        {
            if (String.IsNullOrEmpty(resourceId))
            {
                return false;
            }
            else
            {
                // Texture
                _thumbRoot.SetActive(false);
                _textureLoader.gameObject.SetActive(true);
                _textureLoader.LoadAsset(resourceId, null);
                return true;
            }
        }

        private void OnClickBoxDetailButton()
        {
            // Uses the slot and history stored by the last Setup, and opens the list window under
            // _parent.
            GachaItemRewardListWindow.OpenWindow(_parent, _info.additionalBoxInfo.prizeList, _userSlotInfo.additionalBoxHistory);
        }
    }

}
