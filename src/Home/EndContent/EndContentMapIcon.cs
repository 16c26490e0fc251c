/*
 * Controls one stage icon on the end-content map. It loads a piece texture by index, shows the
 * stage as open, locked or unknown, and forwards clicks to the parent EndContentMapDisplay.
 * PlayOpenAnimation plays the unlock effect. CheckLogoEnable fades the stage's banner logo in or
 * out depending on where the icon sits. The logoShowing flag allows only one logo fade at a time,
 * and OnDisable kills running tweens and resets that flag.
 */
namespace Home.EndContent
{
	using TalsaRa;
	using TalsaRa.InvokeExtension;
	using DG.Tweening;
	using System;
	using UnityEngine;

	public class EndContentMapIcon : MonoBehaviourExtend
    {
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private TextureAssetLoader _logoTexture;
        [SerializeField]
        private DalnomexButtonBase _button;
        [SerializeField]
        private TextureAssetLoader _tex;
        [SerializeField]
        private UISprite _lockIcon;
        private EndContentMapDisplay _display;
		private int index;
		private bool logoShowing;
		private Sequence logoShowingSeq;
		private Network.EndContentStageInfo ecStage;
		private readonly Vector3 ANIMATE_ROTATE = new Vector3(0f, 0f, 10f);
        private readonly Color32 DISABLE_COLOR = new Color32(155, 155, 155, 255);
        private const float ANIMATION_DURATION = 1f;
        private const float ROTATE_DURATION = 0.05f;

        /// <summary>
        /// Looked up in the parents on first use, then cached.
        /// </summary>
        private EndContentMapDisplay display
        {
            get
            {
                if (_display == null)
                {
                    _display = GetComponentInParent<EndContentMapDisplay>();
                }
                return _display;
            }
        }

        /// <summary>
        /// Brightness as a single value: it reads the red channel and writes the same value to red,
        /// green and blue, so DOTween can animate it.
        /// </summary>
        public float texColor
        {
            get
            {
                return _tex.texture.color.r;
            }
            set
            {
                _tex.texture.color = new Color(value, value, value);
            }
        }

        private void Start()
        {
            _button.onClick = OnClickIcon;
        }

        private Sequence seq;

        public void Initialize(int index, Action callback)
        {
            this.index = index;
            // The asset name uses index + 1, so index 0 loads "img_ui_piece_ec-01".
            _tex.LoadAsset("img_ui_piece_ec-0" + (index + 1), (s) => callback.InvokeSafe());
        }

        private void OnClickIcon()
        {
            // Uses the stage given by the last SetEnable; ChangeUIView handles stages that are
            // still locked.
            this.display.ChangeUIView(ecStage);
        }

		/// <summary>
		/// The logo always starts hidden and only fades in through LogoEnable. A stage failing its
		/// term condition is shown as unknown and locked, whatever enable is.
		/// </summary>
		public void SetEnable(Network.EndContentStageInfo ecStage, bool enable)
        {
			this.ecStage = ecStage;
			_logoTexture.gameObject.SetActive(false);
			if (!string.IsNullOrEmpty(ecStage.bannerId))
			{
				_logoTexture.LoadAsset(ecStage.bannerId);
			}
			if (ecStage.CheckTermCondition())
            {
                _title.text = ecStage.name;

                if (enable)
                {
                    _tex.texture.color = Color.white;
                    _lockIcon.enabled = false;
                }
                else
                {
                    _tex.texture.color = DISABLE_COLOR;
                    _lockIcon.enabled = true;
                }
            }
            else
            {
                _title.text = Localize.Get("ec.map.stage.unknown");
                _tex.texture.color = DISABLE_COLOR;
                _lockIcon.enabled = true;
            }
        }

        /// <summary>
        /// The lock wobbles ±10° four times at 0.05s per step, settles, pauses 0.2s, and shrinks to
        /// 0.8 over 0.3s. Then it grows to 2 while fading out as the texture brightens to 1, over
        /// 0.2s, for about 1.0s in total. After the callback, the lock is hidden and its alpha and
        /// scale are reset for later use.
        /// </summary>
        public void PlayOpenAnimation(Action callback)
        {
            seq = DOTween.Sequence();
            seq.Append(_lockIcon.transform.DOLocalRotate(ANIMATE_ROTATE, ROTATE_DURATION));
            seq.Append(_lockIcon.transform.DOLocalRotate(-ANIMATE_ROTATE, ROTATE_DURATION));
            seq.Append(_lockIcon.transform.DOLocalRotate(ANIMATE_ROTATE, ROTATE_DURATION));
            seq.Append(_lockIcon.transform.DOLocalRotate(-ANIMATE_ROTATE, ROTATE_DURATION));
            seq.Append(_lockIcon.transform.DOLocalRotate(Vector3.zero, ROTATE_DURATION));
            seq.AppendInterval(0.2f);
            seq.Append(_lockIcon.transform.DOScale(0.8f, 0.3f));
            seq.AppendInterval(ROTATE_DURATION);
            seq.Append(_lockIcon.transform.DOScale(2f, 0.2f));
            seq.Join(DOTween.To(() => { return _lockIcon.alpha; }, (a) => _lockIcon.alpha = a, 0f, 0.2f));
            seq.Join(DOTween.To(() => { return texColor; }, (c) => texColor = c, 1f, 0.2f));
            seq.AppendCallback(() => 
			{
				callback.InvokeSafe(); 
				_lockIcon.enabled = false;
                _lockIcon.alpha = 1;
                _lockIcon.transform.localScale = Vector3.one;
			});

            seq.Play();
        }

		/// <summary>
		/// Does nothing while a fade runs, and never shows a logo for index 0. Index 4 uses the
		/// area x −150..150, y −350..−50; the others use y −230..230. For example, a position of
		/// (0, −300) shows the logo at index 4 and hides it elsewhere.
		/// </summary>
		public void CheckLogoEnable()
		{
			if (logoShowing)
			{
				return;
			}

            Vector2 pos = GetPositionOnMap();
            switch (index)
            {
                case 0:
                    return;
                case 4:
                    if (pos.x >= -150 && pos.x <= 150 && pos.y >= -350 && pos.y <= -50)
                    {
                        LogoEnable();
                    }
                    else
                    {
                        LogoDisable();
                    }
                    break;
                default:
                    if (pos.x >= -150 && pos.x <= 150 && pos.y >= -230 && pos.y <= 230)
                    {
                        LogoEnable();
                    }
                    else
                    {
                        LogoDisable();
                    }
                    break;
            }
		}

        private Vector2 GetPositionOnMap()
        {
            // The map position is the sum of this icon's local position and its parent's.
            Vector3 lp = transform.localPosition;
            Vector3 pp = transform.parent.localPosition;
            return new Vector2(lp.x + pp.x, lp.y + pp.y);
        }

		/// <summary>
		/// Skipped while a fade runs, when there is no stage or banner, or when the logo is already
		/// active. The fade starts from alpha 0.
		/// </summary>
		public void LogoEnable()
		{
			if (logoShowing || ecStage == null || string.IsNullOrEmpty(ecStage.bannerId) || _logoTexture.gameObject.activeInHierarchy)
			{
				return;
			}
            _logoTexture.texture.alpha = 0f;
			_logoTexture.gameObject.SetActive(true);
			logoShowing = true;
			logoShowingSeq = DOTween.Sequence();
            logoShowingSeq.Append(DOTween.To(() => { return _logoTexture.texture.alpha; }, (a) => _logoTexture.texture.alpha = a, 1f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
			logoShowingSeq.AppendCallback(() => logoShowing = false);
			logoShowingSeq.Play();
		}

		/// <summary>
		/// The logo is deactivated only after it has fully faded out.
		/// </summary>
		public void LogoDisable()
		{
			if (logoShowing || !_logoTexture.gameObject.activeInHierarchy)
			{
				return;
			}
            logoShowing = true;
			logoShowingSeq = DOTween.Sequence();
            logoShowingSeq.Append(DOTween.To(() => { return _logoTexture.texture.alpha; }, (a) => _logoTexture.texture.alpha = a, 0f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));
			logoShowingSeq.AppendCallback(() => 
            {
                logoShowing = false;
                _logoTexture.gameObject.SetActive(false);
            });
			logoShowingSeq.Play();
		}

        /// <summary>
        /// Tweens are killed without completing, so logoShowing is reset here or later fades would
        /// stay blocked.
        /// </summary>
        void OnDisable()
        {
            if (seq != null)
            {
                seq.Kill(false);
                seq = null;
            }
			if(logoShowingSeq != null)
			{
				logoShowingSeq.Kill(false);
			}
			logoShowing = false;
        }
    }
}
