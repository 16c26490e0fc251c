/*
 * Builds and updates the big boss's row of charge-skill buttons. Initialize creates one scaled
 * button per displayed charge skill, keyed by its initial index, and spreads the buttons across a
 * fixed width. Refresh updates each button's skill and expired look, moves the arrow and the
 * charge gauge to the current skill, and shows an animated arrow when the next live skill is not
 * the first one. A long press opens a small skill popup through the main panel's skill group;
 * release, Refresh or disabling closes it. _longPressSkillIndex links those paths.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// ボスバトル：スキル表示
    /// </summary>
    public class BattleUIBigBossSkillContainer : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField]
        protected GameObject _chargeArrowParent;
        [SerializeField]
        protected BattleUICharacterChargeGauge _chargeGauge;
        [SerializeField]
        protected List<UIWidget> _chargeArrows;
        [SerializeField]
        protected UIGrid _skillParent;
        [SerializeField]
        private BattleUISkillButton _skillIPrefab;

        /// <summary>
        /// Also scales the popup offset on long press: 94 * 0.45 = 42.3, which truncates to 42.
        /// </summary>
        private static float BUTTON_SCALE = 0.45f;

        private static float SKILL_CONTAINER_WIDTH = 233f;

        private Sequence _arrowTween;
        /// <summary>
        /// Set only after the buttons are created. Until then Refresh does nothing; afterwards
        /// further Initialize calls do nothing.
        /// </summary>
        private bool _initialized = false;
        /// <summary>
        /// Keyed by each skill's initialIndex. Dictionary.Add throws if two displayed skills share
        /// an initial index.
        /// </summary>
        private Dictionary<int, BattleUISkillButton> _createdButtons = new Dictionary<int, BattleUISkillButton>();
        // ロングタップ中のスキルボタンindex(-1: ロングタップなし)
        int _longPressSkillIndex = -1;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(BattleCharacterChargeSkillHolderInfo chargeSkillHolder)
        {
            if (chargeSkillHolder == null || _initialized)
            {
                return;
            }
            var chargedSkills = chargeSkillHolder.displayChargeSkills;
            if (chargedSkills == null || chargedSkills.Count == 0)
            {
                return;
            }

            foreach (var data in chargedSkills)
            {
                BattleUISkillButton skillButton = Instantiate(_skillIPrefab);
                skillButton.Initialize(data.initialIndex, null, OnReleaseSkillButton, OnLongPressSkillButton);
                _createdButtons.Add(data.initialIndex, skillButton);
                _skillParent.AddChild(skillButton.transform);
                skillButton.transform.localScale = new Vector3(BUTTON_SCALE, BUTTON_SCALE, 1);
            }

            // Cell width puts the first and last button centers SKILL_CONTAINER_WIDTH apart: 3
            // skills give 233 / 2 = 116.5. With one skill the grid's own width is kept, which
            // avoids dividing by zero.
            if (chargedSkills.Count > 1)
            {
                _skillParent.cellWidth = SKILL_CONTAINER_WIDTH / (chargedSkills.Count - 1);
            }
            _skillParent.Reposition();
            // Also flags the NGUI grid to lay itself out again on its next update.
            _skillParent.repositionNow = true;

            _initialized = true;
        }

        public void Refresh(BattleCharacterChargeSkillHolderInfo chargeSkillHolder)
        {
            if (!_initialized)
            {
                return;
            }
            // ロングタップ中
            if (_longPressSkillIndex >= 0)
            {
                // A popup opened by a long press is closed before the buttons change. The index
                // itself is cleared only on release.
                BattleUIManager.Instance.GetMainPanel().GetSkillGroup().HideSkillSmallPopup();
            }

            if (chargeSkillHolder == null)
            {
                return;
            }
            var chargedSkills = chargeSkillHolder.displayChargeSkills;
            if (chargedSkills == null || chargedSkills.Count == 0)
            {
                return;
            }

            // 次に発動するスキルのインデックスを取得
            int nextSkillIndex = -1;
            // nextSkillIndex is the list position, not the initialIndex, of the first non-expired
            // skill. Expired, expired, live gives 2.
            for (int i = 0; i < chargedSkills.Count; i++)
            {
                var data = chargedSkills[i];
                BattleUISkillButton button = null;
                if (!_createdButtons.TryGetValue(data.initialIndex, out button))
                {
                    // Skills that had no button created at Initialize are skipped here.
                    continue;
                }
                button.UpdateButton(data.skill);
                button.SetCoolDownEnabled(false);
                button.SetInactiveSprite(data.isExpired);
                if (!data.isExpired && nextSkillIndex < 0)
                {
                    nextSkillIndex = i;
                }
            }

            // currentIndex is used as a dictionary key, so it is matched against initialIndex
            // values. The checks below handle a null result.
            BattleUISkillButton active = _createdButtons.GetSafe(chargeSkillHolder.currentIndex);
            _skillParent.Reposition();

            // 次スキル位置に矢印を移動
            if (_chargeArrowParent != null)
            {
                // The arrow moves only when currentIndex is above 0; at 0 it keeps its last
                // position. It is set to the thumbnail, then shifted 22 local units left with
                // local z zeroed.
                if (active != null && chargeSkillHolder.currentIndex > 0)
                {
                    _chargeArrowParent.transform.position = active.ThumbnailPosition;
                    _chargeArrowParent.transform.localPosition = new Vector3(_chargeArrowParent.transform.localPosition.x - 22f, _chargeArrowParent.transform.localPosition.y, 0f);
                }

                // The arrow shows only when the first live skill is not at list position 0. When
                // every skill has expired, the index stays -1 and the arrow hides.
                SetActiveArrow(_chargeArrowParent != null && nextSkillIndex > 0);
            }

            // ゲージ位置を次スキルの下に移動
            if (_chargeGauge != null && active != null)
            {
                _chargeGauge.transform.position = active.ThumbnailPosition;
            }
        }

        /// <summary>
        /// 追加スキルの矢印付き表示
        /// </summary>
        private void SetActiveArrow(bool active)
        {
            if (_chargeArrowParent == null)
            {
                return;
            }
            if (active)
            {
                _chargeArrowParent.SetActive(true);
                if (_arrowTween == null)
                {
                    _arrowTween = DalnomexCommonAnimation.CommonTransition.ContinuousFade(_chargeArrows, 1f);
                    _arrowTween.Play();
                }
            }
            else
            {
                if (_arrowTween != null)
                {
                    _arrowTween.Kill(false);
                    _arrowTween = null;
                }

                _chargeArrowParent.SetActive(false);
            }
        }

        private void OnLongPressSkillButton(int index)
        {
            BattleUISkillButton skillButton = null;
            if (!_createdButtons.TryGetValue(index, out skillButton))
            {
                return;
            }
            var skillInfo = skillButton.GetSkillInfo();
            if (skillInfo == null)
            {
                return;
            }

            // The popup is anchored at the pressed button's thumbnail. The index is recorded so
            // Refresh, release and OnDisable know a popup is open.
            BattleUIManager.Instance.GetMainPanel().GetSkillGroup().ShowSkillSmallPopup(skillInfo, skillButton.ThumbnailPosition, (int)(94 * BUTTON_SCALE));
            _longPressSkillIndex = index;
        }

        private void OnReleaseSkillButton(int index)
        {
            // Only the button that opened the popup hides it, but any release clears the tracked
            // index.
            if (_longPressSkillIndex == index)
            {
                BattleUIManager.Instance.GetMainPanel().GetSkillGroup().HideSkillSmallPopup();
            }
            _longPressSkillIndex = -1;
        }

        public void SetVisible(bool isVisible)
        {
            SetActiveGameObject(gameObjectSafe, isVisible);
        }

        private void OnDisable()
        {
            // Disabling, for example through SetVisible(false), closes an open popup; the tracked
            // index is not cleared here.
            if (_longPressSkillIndex >= 0)
            {
                BattleUIManager.Instance.GetMainPanel().GetSkillGroup().HideSkillSmallPopup();
            }
        }

        private void OnDestroy()
        {
            if (_arrowTween != null)
            {
                // Killed before the references are dropped, so the fade stops acting on the arrow
                // widgets once this component is gone.
                _arrowTween.Kill(false);
                _arrowTween = null;
            }
            _chargeArrows = null;
            _chargeArrowParent = null;
            _skillParent = null;
            _createdButtons = null;
        }
    }
}
