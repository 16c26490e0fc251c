/*
 * Shows the background banner, end term and limit warning for an event exchange item. SetTopBG
 * writes the term label first, then starts an asynchronous image load whose callback replaces the
 * previous texture. The callback stops any running fade and fades the new banner in. DestroyImage
 * hides the banner and destroys the held texture, and the display calls it on disable.
 */
namespace Home
{
	using DG.Tweening;
	using UnityEngine;
    using TalsaRa;

	public class ExchangeEventItemView : ExchangeItemView
	{
		[SerializeField]
        private UITexture _bgTexture;

        [SerializeField]
		private UILabel _eventTermLabel;
		[SerializeField]
		private UILabel _eventTermTitleLabel;

		[SerializeField]
		private GameObject _warning;

		/// <summary>
		/// The title label sits at -70 when a date is shown and moves to -15 when the no-limit text
		/// is shown.
		/// </summary>
		private readonly Vector3 TITLE_LABEL_DEFAULT_POSITION = new Vector3(-70.0f, -1.2f, 0.0f);
		private readonly Vector3 TITLE_LABEL_NOLIMIT_POSITION = new Vector3(-15.0f, -1.2f, 0.0f);

        private Texture2D _tex;
        private Sequence _seq;
        
		/// <summary>
		/// Sets the background image and the event term.
		/// </summary>
		/// <param name="bgName">Background image name.</param>
		/// <param name="eventTerm">Event term text.</param>
        public void SetTopBG(string bgName, string eventTerm)
		{
			SetEventTerm(eventTerm);

            string path = GameDefine.GetStatPath("/" + bgName);
			// With an empty path no load starts and the background widget is simply hidden.
			if (!string.IsNullOrEmpty(path))
			{
                StartCoroutine(DalnomexBannerUtility.LoadImage(path, _UpdateBannerTexture));
            }
			else
			{
                _bgTexture.enabled = false;
            }
        }

		public void SetWarning(bool hasLimitItem)
		{
            _warning.SetActive(hasLimitItem);
		}

		private void SetEventTerm(string eventTerm)
		{
			if(string.IsNullOrEmpty(eventTerm))
			{
				_eventTermLabel.text = Localize.Get("exchange.no_limit");
                _eventTermTitleLabel.transform.localPosition = TITLE_LABEL_NOLIMIT_POSITION;
            }
			else
			{
				_eventTermLabel.text = eventTerm;
				_eventTermTitleLabel.transform.localPosition = TITLE_LABEL_DEFAULT_POSITION;
            }
		}

        /// <summary>
        /// 画像の更新.
        /// </summary>
        /// <param name="texture">Texture.</param>
        /// <param name="success">If set to <c>true</c> success.</param>
        private void _UpdateBannerTexture(Texture2D texture, bool success)
        {
            // The previous texture is destroyed before it is replaced, so each reload frees the
            // image it replaces.
            if (_tex != null)
            {
                DestroyImage();
            }

			// A fade still running from an earlier load is killed, so that only the new sequence
			// drives the widget.
			if(_seq != null)
			{
                _seq.Kill(false);
				_seq = null;
            }

            _tex = texture;
            _bgTexture.mainTexture = _tex;

            _bgTexture.enabled = true;
            // フェードイン
            _seq = DalnomexCommonAnimation.CommonTransition.FadeIn(_bgTexture);
            _seq.Play();
        }

        /// <summary>
        /// テクスチャの初期化.
        /// </summary>
        public void DestroyImage()
        {
            _bgTexture.enabled = false;
            // _tex itself is not cleared here.
            Object.Destroy(_tex);
        }
    }
}
