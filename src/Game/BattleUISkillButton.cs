/*
 * One slot in the battle skill list. It wraps a thumbnail button, shows the skill's icon, and when
 * the skill cannot be used it overlays the remaining cooldown and an inactive sprite. Initialize
 * must run before UpdateButton, because UpdateButton uses the thumbnail that Initialize creates.
 * Click, release and long press are reported to the owner together with this slot's index.
 */
using System;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Game
{
    public class BattleUISkillButton : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField]
        GameObject _skillRoot;

        [SerializeField]
        UISprite _turnSpriteFrame;

        [SerializeField]
        UISprite _turnSprite;

        [SerializeField]
        UILabel _turnLabel;

        [SerializeField]
        UISprite _inactiveSprite;

        [SerializeField]
        GameObject _thumbnailAnchor;

        int _index;

        BattleCharacterSkillInfo _skill;

        DalnomexThumbnailController _thumbnail;

        /// <summary>
        /// Returns the zero vector until Initialize has created the thumbnail.
        /// </summary>
        public Vector3 ThumbnailPosition
        {
            get
            {
                if (_thumbnail == null)
                {
                    return Vector3.zero;
                }
                
                return _thumbnail.transform.position;
            }
        }

        void OnDestroy()
        {
            _skillRoot = null;

            _turnSpriteFrame = null;

            _turnSprite = null;

            _turnLabel = null;

            _inactiveSprite = null;

            _thumbnailAnchor = null;

            _skill = null;

            DestroyAndReleaseReference(ref _thumbnail);
        }

        /// <summary>
        /// Resets the tint each time the slot is enabled, so a tint left from an earlier press does
        /// not carry over.
        /// </summary>
        void OnEnable()
        {
            ResetButtonColor();
        }

        public void ResetButtonColor()
        {
            if (_thumbnail != null)
            {
                _thumbnail.button.BaseColor = Color.white;
            }
        }

        public void SetButtonActive(bool isActive)
        {
            if (_thumbnail != null)
            {
                _thumbnail.button.enabledCollider = isActive;
            }
        }

        public void SetInactiveSprite(bool enabled)
        {
            if (_inactiveSprite != null)
            {
                _inactiveSprite.enabled = enabled;
            }
        }

        /// <summary>
        /// Can be called again: the thumbnail is created only once, but the index, long-press time
        /// and callbacks are replaced on every call.
        /// </summary>
        public void Initialize(int index, Action<int> onButtonClick, Action<int> onButtonRelease, Action<int> onButtonLongPress)
        {
            _index = index;

            if (_thumbnail == null)
            {
                _thumbnail = DalnomexThumbnailController.Create(_thumbnailAnchor, DalnomexThumbnailController.ThumbSize.SIZE_M);
                _thumbnail.button.playSEType = DalnomexButtonBase.ButtonSEType.OK;
            }
            _thumbnail.button.longPressThresholdTime = GameDefine.SKILL_ICON_LONG_PRESS_TIME;

            // The lambdas read _index when they fire, so they report the most recently assigned
            // index.
            _thumbnail.button.onClick = () => onButtonClick.InvokeSafe(_index);
            _thumbnail.button.onRelease = () => onButtonRelease.InvokeSafe(_index);
            _thumbnail.button.onLongPress = () => onButtonLongPress.InvokeSafe(_index);
        }

        public void UpdateButton(BattleCharacterSkillInfo skill)
        {
            // A null skill hides the slot but keeps the previous _skill, so GetSkillInfo still
            // returns the earlier skill.
            if (skill == null)
            {
                _skillRoot.SetActive(false);
                return;
            }

            // スキルアイコン
            _thumbnail.UpdateSkillByAssetName(skill.resourceIconId);
            _skillRoot.SetActive(true);

            _skill = skill;
            // The cooldown overlay shows only when the skill cannot be used. For example, with
            // remainCoolDown 2 the label reads "2" and the fill shows coolDownRatio.
            SetCoolDownEnabled(!_skill.canUseSkill);
            if (_skill.canUseSkill)
            {
                _inactiveSprite.enabled = false;
            }
            else
            {
                _turnSprite.fillAmount = _skill.coolDownRatio;
                _turnLabel.text = _skill.remainCoolDown.ToString();
                _inactiveSprite.enabled = true;
            }
        }

        public void SetCoolDownEnabled(bool enabled)
        {
            // One flag turns the label, frame and fill sprite on or off together.
            _turnLabel.enabled = _turnSpriteFrame.enabled = _turnSprite.enabled = enabled;
        }

        public BattleCharacterSkillInfo GetSkillInfo()
        {
            return _skill;
        }

        public void SetSkillSelected(bool select)
        {
        }
    }
}
