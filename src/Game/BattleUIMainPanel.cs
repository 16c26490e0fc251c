/*
 * Drives the battle's main command panel. It fades its own UIWidget in and out, shows the acting
 * character's texture, and hands turn cut-ins and the skill/target swap to the animation
 * component. Assigning CurrentPanelMode decides which group's buttons accept input and whether the
 * target back button is clickable, so modes change through PlayAlly, SwitchTarget, SwitchSkill and
 * Hide. A typical ally turn runs PlayAlly, then SwitchTarget once a skill is picked, and
 * SwitchSkill to go back. The panel starts invisible because Awake zeroes the container alpha.
 */
using UnityEngine;
using TalsaRa;
using System.Collections;
using DG.Tweening;

namespace Game
{
    [RequireComponent(typeof(UIWidget))]
    public class BattleUIMainPanel : MonoBehaviourExtend
    {
        /// <summary>
        /// Only SKILL and TARGET change button input in the mode setter; NONE and HIDE leave every
        /// button as it was.
        /// </summary>
        public enum MainPanelMode
        {
            NONE = 0,
            SKILL = 1,
            TARGET = 2,
            HIDE = 3,
        }

        [SerializeField]
        BattleUISkillGroup _skillGroup;

        [SerializeField]
        BattleUITargetGroup _targetGroup;

        [SerializeField]
        BattleUIMainHeader _headerGroup;

        [SerializeField]
        BattleUICharaTexturePanel _characterTexturePanel;

        [SerializeField]
        BattleUISelectedSkillInfoPanel _selectedSkillInfoPanel;

        [SerializeField]
        BattleUIMainPanelAnimation _uiAnimation;

        [SerializeField]
        DalnomexButtonBase _targetBackButton;

        UIWidget _container;

        MainPanelMode _currentPanelMode;
        public MainPanelMode CurrentPanelMode
        {
            get { return _currentPanelMode; }
            // The side effects run on every assignment, even when the mode is unchanged.
            private set
            {
                _currentPanelMode = value;
                switch (value)
                {
                    case MainPanelMode.SKILL:
                        _targetBackButton.enabledCollider = false;

                        _skillGroup.SetButtonActive(true);
                        _targetGroup.SetButtonActive(false);
                        break;
                    case MainPanelMode.TARGET:
                        // In a tutorial the back button's GameObject is deactivated, and nothing
                        // in this class activates it again; SKILL only turns its collider off.
                        if (BattleManager.Instance.isTutorial)
                        {
                            _targetBackButton.gameObject.SetActive(false);
                        }
                        else
                        {
                            _targetBackButton.enabledCollider = true;
                        }

                        _skillGroup.SetButtonActive(false);
                        _targetGroup.SetButtonActive(true);
                        break;
                    case MainPanelMode.NONE:
                        break;
                    case MainPanelMode.HIDE:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns 0 and ignores writes while the container is missing, which is before Awake and
        /// after OnDestroy.
        /// </summary>
        public float alpha
        {
            get
            {
                if (_container == null)
                {
                    return 0.0f;
                }

                return _container.alpha;
            }
            set
            {
                if (_container == null)
                {
                    return;
                }

                _container.alpha = value;
            }
        }

        /// <summary>
        /// The coroutines' tweens read _container directly, so they depend on Awake having cached
        /// it here.
        /// </summary>
        void Awake()
        {
            _container = this.GetComponent<UIWidget>();
            _container.alpha = 0.0f;
        }

        void OnDestroy()
        {
            _skillGroup = null;

            _targetGroup = null;

            _headerGroup = null;

            _characterTexturePanel = null;

            _selectedSkillInfoPanel = null;

            _uiAnimation = null;

            _targetBackButton = null;

            _container = null;
        }

        public void Initialize()
        {
        }

        public void UpdateHeader(string text)
        {
            _headerGroup.UpdateText(text);
        }

        /// <summary>
        /// The header stays hidden while targets are shown, so the ShowHeader call in _PlayAlly
        /// does nothing if the mode has already moved to TARGET.
        /// </summary>
        public void ShowHeader()
        {
            if (CurrentPanelMode != MainPanelMode.TARGET)
            {
                _headerGroup.Show();
            }
        }

        public void HideHeader()
        {
            _headerGroup.Hide();
        }

        /// <summary>
        /// The mode becomes SKILL before the coroutine starts, so skill buttons accept input while
        /// the cut-in still plays. The returned coroutine lets the caller wait until the cut-in
        /// ends and the header shows.
        /// </summary>
        public YieldInstruction PlayAlly(BattleCharacterInfo character)
        {
            CurrentPanelMode = MainPanelMode.SKILL;

            _characterTexturePanel.SetTexture(character);
            _characterTexturePanel.SetVisibility(true);

            return StartCoroutine(_PlayAlly(character));
        }

        IEnumerator _PlayAlly(BattleCharacterInfo character)
        {
            // The 0.1 s fade to full opacity is not awaited; it runs alongside the cut-in.
            DOTween.To(() => _container.alpha, val => _container.alpha = val, 1.0f, 0.1f);

            yield return StartCoroutine(_uiAnimation.ShowAllyTurn(character));

            ShowHeader();
        }

        /// <summary>
        /// Unlike PlayAlly, this leaves CurrentPanelMode unchanged.
        /// </summary>
        public YieldInstruction PlayEnemy(BattleCharacterInfo character, int skillIndex)
        {
            _characterTexturePanel.SetTexture(character);
            _characterTexturePanel.SetVisibility(true);

            return StartCoroutine(_PlayEnemy(character, skillIndex));
        }

        IEnumerator _PlayEnemy(BattleCharacterInfo character, int skillIndex)
        {
            // When animations are skipped, no fade or cut-in plays, but the character texture was
            // already made visible.
            if (BattleManager.Instance.skipAttackAnimations)
            {
                yield break;
            }

            DOTween.To(() => _container.alpha, val => _container.alpha = val, 1.0f, 0.1f);

            yield return StartCoroutine(_uiAnimation.ShowEnemyTurn(character, skillIndex));
        }

        /// <summary>
        /// HIDE leaves both groups' button states as they were; only the 0.2 s fade to zero is
        /// awaited.
        /// </summary>
        public YieldInstruction Hide()
        {
            CurrentPanelMode = MainPanelMode.HIDE;
            return StartCoroutine(_Hide());
        }
        IEnumerator _Hide()
        {
            yield return DOTween.To(() => _container.alpha, val => _container.alpha = val, 0.0f, 0.2f)
                .WaitForCompletion();
        }

        /// <summary>
        /// Icons and skill info are filled synchronously, so they are in place before the target
        /// group starts to fade in.
        /// </summary>
        public YieldInstruction SwitchTarget(System.Collections.Generic.IList<BattleCharacterInfo> characters, BattleCharacterSkillInfo skill)
        {
            _targetGroup.UpdateIcon(characters, skill);
            _selectedSkillInfoPanel.UpdateSkillInfo(skill, BattleResourceManager.Instance.GetSkillIcon(skill));

            return StartCoroutine(_SwitchTarget());
        }

        IEnumerator _SwitchTarget()
        {
            CurrentPanelMode = MainPanelMode.TARGET;

            HideHeader();

            yield return _uiAnimation.ShowTargetGroup();
        }

        /// <summary>
        /// The ShowSkillGroup sequence is not awaited; its returned instruction is dropped.
        /// </summary>
        public void SwitchSkill()
        {
            CurrentPanelMode = MainPanelMode.SKILL;

            ShowHeader();

            _uiAnimation.ShowSkillGroup();
        }

        public BattleUISkillGroup GetSkillGroup()
        {
            return _skillGroup;
        }

        public BattleUITargetGroup GetTargetGroup()
        {
            return _targetGroup;
        }
    }
}
