/*
 * Groups the home screen's shared UI parts behind read-only properties with show, fade and
 * collider calls over several of them. The left, right and center button placements all come from
 * the back button's world position: the right one takes the absolute x and the center one sets x
 * to 0.
 */
using UnityEngine;
using DG.Tweening;

namespace Home
{
	public class HomeUIController : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private HeaderController			_headerController;

		[SerializeField]
		private FooterController			_footerController;

		[SerializeField]
		private HomeBackgroundController	_backgroundController;

		[SerializeField]
		private BackButtonController		_backButton;

		[SerializeField]
		private DisplayTitleController		_titleController;

		[SerializeField]
		private HomeMenuController			_menuController;

		[SerializeField]
		private DisplayHelpController			_helpController;
	
		public HeaderController header {
			get {
				return _headerController;
			}
		}

		public FooterController footer {
			get {
				return _footerController;
			}
		}

		public HomeBackgroundController background {
			get {
				return _backgroundController;
			}
		}

		public BackButtonController backButton {
			get {
				return _backButton;
			}
		}

		public DisplayTitleController title {
			get {
				return _titleController;
			}
		}

		public HomeMenuController menu {
			get {
				return _menuController;
			}
		}

		public DisplayHelpController help {
			get {
				return _helpController;
			}
		}

		/// <summary>
		/// Header and footer are toggled as whole game objects, while the menu toggles only its
		/// button.
		/// </summary>
		public void SetHeaderActive(bool active)
		{
			this._headerController.gameObject.SetActive(active);
		}

		public void SetFooterActive(bool active)
		{
			this._footerController.gameObject.SetActive(active);
		}

        public void SetMenuActive(bool active)
		{
			this._menuController.SetActive(active);
		}

        public void SetTitleActive(bool active)
        {
            this._titleController.gameObject.SetActive(active);
        }

        public void SetHelpActive(bool active)
        {
            this._helpController.gameObject.SetActive(active);
        }

        public void SetBackButtonActive(bool active)
        {
            this._backButton.gameObject.SetActive(active);
        }

		/// <summary>
		/// Size is read from the title controller's height.
		/// </summary>
		public float GetHeaderSize()
		{
			return this.title.height;
		}
        public Vector2 GetLeftBtnPosition()
        {
            return this._backButton.GetWorldPosition();
        }

        [System.Obsolete("Precondition! back button should be inactive")]
        public void SetLeftBtnPosition(UIWidget ui)
        {
			// Logs an error and leaves the widget where it is while the back button is active, so
			// the two do not overlap.
			if( this._backButton.IsActiveBtn )
			{
				Debug.LogError("fail SetLeftBtnPosition!! back button overlying!!");
				return;
			}

            ui.transform.position = this._backButton.GetWorldPosition() ;
        }

        /// <summary>
        /// Takes the absolute x, so a back button at x -1.2 gives a right position at 1.2; the
        /// Vector2 return drops z.
        /// </summary>
        public Vector2 GetRightBtnPosition()
        {
            Vector3 pos = _backButton.GetWorldPosition();
            pos.x = Mathf.Abs(pos.x);
            return pos;
        }

        public void SetRightBtnPosition(UIWidget ui)
        {
            Vector3 pos = _backButton.GetWorldPosition();
            pos.x = Mathf.Abs(pos.x);
            ui.transform.position = pos;
        }

        public Vector2 GetCenterBtnPosition()
        {
            Vector3 pos = _backButton.GetWorldPosition();
            pos.x = 0.0f;
            return pos;
        }

        public void SetCenterBtnPosition(UIWidget ui)
        {
            Vector3 pos = _backButton.GetWorldPosition();
            pos.x = 0.0f;
            ui.transform.position = pos;
        }

		/// <summary>
		/// Joins one tween per part so header, footer, back button, title and menu fade together.
		/// The sequence is returned for the caller to chain or play; background and help are not
		/// faded.
		/// </summary>
		public Sequence Fade(float endValue, float duration)
		{
			Sequence seq = DOTween.Sequence();
			seq.Join(DOTween.To(() => this.header.alpha, (a) => this.header.alpha = a, endValue, duration));
			seq.Join(DOTween.To(() => this.footer.alpha, (a) => this.footer.alpha = a, endValue, duration));
			seq.Join(DOTween.To(() => this.backButton.alpha, (a) => this.backButton.alpha = a, endValue, duration));
			seq.Join(DOTween.To(() => this.title.alpha, (a) => this.title.alpha = a, endValue, duration));
			seq.Join(DOTween.To(() => this.menu.alpha, (a) => this.menu.alpha = a, endValue, duration));

			return seq;
		}

        /// <summary>
        /// Turns input on or off together for header, footer, menu, help and back button;
        /// background is left alone.
        /// </summary>
        public void SetEnableColider( bool enable )
        {
            this.header.SetEnableCollider( enable );
            this.footer.SetEnableCollider( enable );
            this.menu.enabledCollider = enable;
            this.help.enabledCollider = enable;
            this.backButton.enabledCollider = enable;
        }
	}
}
