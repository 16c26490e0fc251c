/*
 * Shows the name, description, cooldown and icon of the skill chosen for targeting, and fades its
 * own UIWidget in or out. UpdateSkillInfo fills in the content; Show, Hide and HideImmediate only
 * control visibility. Each of those three first kills the running tweens on the root, so a fade-in
 * and a fade-out never run together.
 */
using UnityEngine;
using DG.Tweening;

namespace Game
{
    [RequireComponent(typeof(UIWidget))]
    public class BattleUISelectedSkillInfoPanel : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField]
        UILabel _nameLabel;

        [SerializeField]
        UILabel _descriptionLabel;

        [SerializeField]
        UILabel _turnLabel;

        [SerializeField]
        GameObject _thumbnailAnchor;
        DalnomexThumbnailController _thumbnail;
        UIWidget _rootCache;
        /// <summary>
        /// The widget is fetched on first use through WeakAddComponent and cached, so it can be
        /// reached before Awake runs.
        /// </summary>
        protected UIWidget _root
        {
            get
            {
                if (_rootCache == null)
                {
                    return _rootCache = WeakAddComponent<UIWidget>(gameObjectSafe);
                }
                else
                {
                    return _rootCache;
                }
            }
        }

        protected virtual void Awake()
        {
            this._root.alpha = 0.0f;
        }

        protected virtual void OnDestroy()
        {
            this._rootCache = null;
            this._nameLabel = null;
            this._descriptionLabel = null;
            this._turnLabel = null;

            _rootCache = null;
            _thumbnailAnchor = null;

            DestroyAndReleaseReference(ref _thumbnail);
        }

        public void UpdateSkillInfo(BattleCharacterSkillInfo skill, Texture iconTexture)
        {
            if (skill == null)
            {
                // Goes through the lazy root property, so this also works before Awake has run.
                _root.alpha = 0f;
                return;
            }

            // A default active skill shows its bare name; any other skill uses the localized
            // name-with-level format.
            if (skill.character.IsDefaultActiveSkill(skill))
            {
                _nameLabel.text = skill.name;
            }
            else
            {
                _nameLabel.text = Localize.Get("game.skill_name_level", skill.name, skill.level) ;
            }
            _descriptionLabel.text = skill.description;

            // A cooldown of 0 or 1 hides the turn label; a cooldown of 3, for example, shows it
            // with the value 3.
            if (skill.coolDown <= 1)
            {
                _turnLabel.cachedGameObject.SetActive(false);
            }
            else
            {
                _turnLabel.cachedGameObject.SetActive(true);
                _turnLabel.text = Localize.Get("home.card_detail.skill_charge",skill.coolDown);
            }

            // The thumbnail is created on the first update only and reused afterwards.
            if (_thumbnail == null)
            {
                _thumbnail = DalnomexThumbnailController.Create(_thumbnailAnchor, 70);
                _thumbnail.SetDepth(10);
            }

            _thumbnail.UpdateSkillByAssetName(skill.resourceIconId);
        }

        /// <summary>
        /// Always restarts from alpha 0, so calling Show while the panel is already visible makes
        /// it blink and fade back in over 0.1 s.
        /// </summary>
        public void Show()
        {
            _root.alpha = 0f;
            base.gameObject.SetActive(true);

            DG.Tweening.DOTween.Kill(_root);
            DG.Tweening.DOTween.To(() => _root.alpha, v => _root.alpha = v, 1.0f, 0.1f).SetTarget(_root);
        }

        public void Hide()
        {
            if (_root == null)
            {
                return;
            }

            DG.Tweening.DOTween.Kill(_root);
            // Deactivation waits for the fade to end; if the tween is killed first, for example by
            // Show, OnComplete does not run and the object stays active.
            DG.Tweening.DOTween.To(() => _root.alpha, v => _root.alpha = v, 0.0f, 0.1f)
                .SetTarget(_root)
                .OnComplete(() => SetActiveGameObject(gameObjectSafe, false));
        }

        public void HideImmediate()
        {
            if (_root == null)
            {
                return;
            }

            DG.Tweening.DOTween.Kill(_root);
            _root.alpha = 0f;
            base.gameObject.SetActive(false);
        }
    }
}
