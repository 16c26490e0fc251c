/*
 * One target slot button that shows a character thumbnail, compatibility mark, HP gauge and a
 * position label, and reports its slot index when clicked. UpdateIcon fills it from character
 * info, or hides the whole object when there is no character or icon resource, and creates the
 * thumbnail on first use. A click goes through OnClickPreTask to _TargetSelected, which drops the
 * press while the icon is marked disabled.
 */
using System;
using UnityEngine;
using TalsaRa;

namespace Game
{
    [RequireComponent(typeof(UIWidget))]
    public class BattleUITargetIcon : DalnomexButtonBase
    {
        // ========================================
        // 変数
        // ========================================
        [SerializeField]
        private int _iconSize = 104;
        [SerializeField]
        private CompatibilityIcon _compatibility;
        [SerializeField]
        private GameObject _thumbnailAnchor;
        [SerializeField]
        private BattleUICharacterGauge _hpGauge;
        [SerializeField]
        private UILabel _distLabel;

        /// <summary>
        /// Created in UpdateIcon on first display and reused afterward; destroyed in OnDestroy.
        /// </summary>
        private DalnomexThumbnailController _characterThumbnail;
        private int _index;
        /// <summary>
        /// Read through IsDisabled by the target group to skip this icon in nearest-target
        /// searches.
        /// </summary>
        private bool _isDisabled;
        private Action<int> _onIconPress;

        private BattleCharacterInfo _info;

        protected virtual void OnDestroy()
        {
            _compatibility = null;
            _thumbnailAnchor = null;
            _hpGauge = null;
            _distLabel = null;
            _onIconPress = null;

            _info = null;

            // The thumbnail was created at runtime, so it is destroyed along with this icon.
            MonoBehaviourExtend.DestroyAndReleaseReference(ref _characterThumbnail);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
        }

        protected void OnEnable()
        {
            // Restores the thumbnail button tint to white each time the icon is enabled again.
            ResetButtonColor();
        }

        public void ResetButtonColor()
        {
            if (_characterThumbnail != null)
            {
                _characterThumbnail.button.BaseColor = Color.white;
            }
        }

        public void Initialize(int index, Action<int> onPress)
        {
            _index = index;
            _onIconPress = onPress;
        }

        public void UpdateIcon(BattleCharacterInfo info, GameEnum.Compatibility type, bool isDisabled)
        {
            _info = info;

            // The info is stored before this check, so GetCharacterInfo returns null for an icon
            // hidden by null info.
            if (info == null || string.IsNullOrEmpty(info.resourceIcon))
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            // サムネイル生成していなければ生成
            if (_characterThumbnail == null)
            {
                // The thumbnail's own collider is turned off, so it does not take input itself.
                _characterThumbnail = DalnomexThumbnailController.Create(_thumbnailAnchor, _iconSize);
                _characterThumbnail.button.playSEType = DalnomexButtonBase.ButtonSEType.OK; //ターゲット選択にOK SEを付ける
                _characterThumbnail.button.enabledCollider = false;
            }
            _characterThumbnail.UpdateCardByAssetName(info.resourceIcon, info.rarity, info.mainAttribute);

            // Disabled targets stay visible but faded to 0.3 alpha.
            if (isDisabled)
            {
                _SetAlpha(0.3f);
            }
            else
            {
                _SetAlpha(1.0f);
            }
            _SetUpCompatibility(info, type);
            _hpGauge.SetGageColor(info.isUser);
            _hpGauge.Initialize(info.currentHpRate);

            // The position label appears only on non-user characters and is built from the
            // position index.
            _distLabel.enabled = info.isUser == false;
            _distLabel.text = BattleDefine.IndexToDistinctionText(info.positionIndex);

            // Stored last, and read by the click path and by IsDisabled.
            this._isDisabled = isDisabled;
        }

        protected void _SetAlpha(float alpha)
        {
            // The alpha goes onto the widget, so a disabled icon fades as a whole.
            if (gameObject != null && widget != null)
            {
                widget.alpha = alpha;
            }
        }
        protected void _SetUpCompatibility(BattleCharacterInfo info, GameEnum.Compatibility compatibility)
        {
            // The second argument is true only for non-user characters.
            _compatibility.SetCompatibility(compatibility, info.isUser == false);
        }
        protected override void OnClickPreTask()
        {
            // Runs on click, before any base click handling.
            _TargetSelected();
        }
        protected void _TargetSelected()
        {
            // A disabled icon swallows the click, so the group's OnPress is never called for it.
            if (_isDisabled)
            {
                return;
            }
            if (_onIconPress != null)
            {
                _onIconPress(_index);
            }
        }

        public BattleCharacterInfo GetCharacterInfo()
        {
            return _info;
        }

        public bool IsDisabled { get { return _isDisabled; } }
    }
}
