/*
 * A footer menu button that switches the home display to its target state when clicked. While its
 * category is active, it loops a pulse on its label outline and strong icon. The pulse is a
 * DOTween sequence kept in _seq, started by OnActiveCategory and killed by OnInactiveCategory.
 * _isActive records which of the two ran last, so OnEnable and the release handler can restart the
 * pulse.
 */
using UnityEngine;
using DG.Tweening;
using static DalnomexCommonAnimation;
using Network;

namespace Home
{
    /// <summary>
    /// フッターメニューボタン
    /// </summary>
    public class FooterMenuButton : DalnomexButtonBase
    {
        private const float LABEL_EFFECT_INTERVAL = 0.4f;
        /// <summary>
        /// One pulse cycle is a 1.0 s fade in, a 0.4 s hold, a 1.0 s fade out and a 0.4 s hold, 2.8
        /// s in all.
        /// </summary>
        private const float LABEL_EFFECT_DURATION = 1.0f;

        [SerializeField]
        private HomeSceneManager.DisplayState target;

        [SerializeField]
        private UILabel categoryLabel;

        [SerializeField]
        private UISprite iconStrong;

        [SerializeField]
        private UIWidget notiLabel;

        [SerializeField]
        private UIWidget notiBase;

        private HomeSceneManager manager;
        private bool _isActive;

        void Start()
        {
            // A manager that is already set is kept; otherwise the nearest HomeSceneManager above
            // this object is used.
            if ( manager == null )
            {
                manager = GetComponentInParent<HomeSceneManager>();
            }

            // Starts with an eight-way outline in fully transparent white, so the outline stays
            // invisible until a pulse fades it in.
            categoryLabel.effectStyle = UILabel.Effect.Outline8;
            Color defaultColor = Color.white;
            defaultColor.a = 0.0f;
            categoryLabel.effectColor = defaultColor;

            _isActive = false;

            this.onRelease = () =>
            {
                // Only an active button with a sequence restarts; its colors are reset and the
                // pulse begins again from transparent.
                if (_isActive && _seq != null)
                {
                    ResetColor();
                    OnActiveCategory();
                }
            };
        }

        protected override void OnClickPreTask()
        {
            // The display switch happens only when TryCheckChangeDate returns true.
            if (EnableSwitchDisplay())
            {
                manager.SwitchDisplayBlack(target);
            }
        }

        public void OnActiveCategory()
        {
            if ( _seq != null )
            {
                // Kill(false) stops the old sequence without jumping it to its end.
                _seq.Kill(false);
            }

            _isActive = true;

            Color beforeColor = Color.white;
            Color afterColor = beforeColor;
            beforeColor.a = 0.0f;
            categoryLabel.effectColor = beforeColor;

            iconStrong.alpha = 0.0f;
            iconStrong.enabled = true;

            _seq = DOTween.Sequence();
            _seq.
            Append(DOTween.To(() => categoryLabel.effectColor,
                                        (Color a) => { categoryLabel.effectColor = a; },
                                        afterColor, LABEL_EFFECT_DURATION).SetEase(Ease.Linear)).
            Join(DOTween.To(() => iconStrong.alpha,
                                        (float a) => { iconStrong.alpha = a; },
                                        1.0f, LABEL_EFFECT_DURATION).SetEase(Ease.Linear)).
            AppendInterval(LABEL_EFFECT_INTERVAL).
            Append(DOTween.To(() => categoryLabel.effectColor,
                                        (Color a) => { categoryLabel.effectColor = a; },
                                        beforeColor, LABEL_EFFECT_DURATION).SetEase(Ease.Linear)).
            Join(DOTween.To(() => iconStrong.alpha,
                                        (float a) => { iconStrong.alpha = a; },
                                        0.0f, LABEL_EFFECT_DURATION).SetEase(Ease.Linear)).
            AppendInterval(LABEL_EFFECT_INTERVAL).
            SetLoops(-1);
            // A loop count of -1 repeats the cycle until OnActiveCategory or OnInactiveCategory
            // kills it.
            _seq.Play();
        }

        public void OnInactiveCategory()
        {
            _isActive = false;

            if (_seq != null)
            {
                _seq.Kill(false);
                _seq = null;
            }

            // The highlight ends hidden, with the outline transparent and the icon at alpha 0,
            // though the icon stays enabled.
            Color beforeColor = Color.white;
            beforeColor.a = 0.0f;
            categoryLabel.effectColor = beforeColor;

            iconStrong.alpha = 0.0f;
            iconStrong.enabled = true;
        }

        public void EnableNoti(bool enable)
        {
            // The label and base are always switched together.
            notiLabel.enabled = notiBase.enabled = enable;
        }

        private bool EnableSwitchDisplay()
        {
            return DalnomexErrorUtility.TryCheckChangeDate(); // 日付規制
        }

        private void OnEnable()
        {
            // An active button with no sequence gets its pulse started again when the object is
            // enabled.
            if (_isActive && _seq == null)
            {
                OnActiveCategory();
            }
        }
    }
}
