/*
 * Plays the opening movie while assets are pre-downloaded. RequestDownload resets both flags,
 * wires up the skip button and starts the movie. It then waits for _isReady, which is set when the
 * movie becomes ready or fails, before starting the download. CheckDownloadComplete keeps the
 * screen awake until loading ends, then shows the skip button. It waits for _isNext, which can
 * come from the button, the movie ending or a movie error, and then stops the player. While
 * loading continues, the movie restarts each time it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Loading;
using TalsaRa;

namespace Home.Tutorial
{
	public class TutorialDownloadView: TutorialViewBase
	{
		private enum ScreenType
		{
			HORIZONTAL,
			VERTICAL,
		}

		[SerializeField] private PreAssetLoading _preAssetLoading;
		[SerializeField] private MediaPlayerCtrl _mediaCtrl;
		[SerializeField] private DalnomexButtonBase _skipButton;
		[SerializeField] private UILabel _errorLabel;

		[SerializeField] private Transform _easyMovieTextureRoot;
		[SerializeField] private UITexture _movieTexture;

		[SerializeField] private ScreenType _screenType;

		private bool _isReady = false;
		private bool _isNext = false;

		private NGUIMediaPlayerController _mediaController = null;

		#region UnityMethod

		private void Start()
		{
			this._easyMovieTextureRoot.gameObject.SetActive(false);
			this._movieTexture.gameObject.SetActive(true);

			if(this._screenType == ScreenType.HORIZONTAL)
			{
				// A horizontal view sizes the texture width to the screen width; a vertical view
				// uses the screen height instead.
				this._movieTexture.width = (int)ScreenManager.ScreenSize.x;
			}
			else
			{
				this._movieTexture.width = (int)ScreenManager.ScreenSize.y;
			}

		}

		#endregion

		public IEnumerator RequestDownload(List<string> assetNames)
		{
			// Reset on every call so that flags from an earlier run cannot end the waits
			// immediately.
			this._isNext = false;
			this._isReady = false;
			this._errorLabel.enabled = false;
			
			this._skipButton.onClick = OnClick;
			this.PlayMovie();
			
			// OnMovieError also sets _isReady, so the download still starts when the movie cannot
			// play.
			while (this._isReady == false)
			{
				yield return 0;
			}

			this._preAssetLoading.RequestPreDownload(assetNames);
			yield return this.StartCoroutine(this.CheckDownloadComplete());
		}

		private IEnumerator CheckDownloadComplete()
		{
			// Keeps the device awake only while loading, then restores the system setting.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			while (this._preAssetLoading.IsLoading == true)
			{
				yield return 0;
			}
			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			this._preAssetLoading.gameObject.SetActive(false);
			this._skipButton.gameObject.SetActive(true);

			while (this._isNext == false)
			{
				yield return 0;
			}

			// After an error, _isNext is already true, so this point is reached as soon as loading
			// ends.
			this._mediaController.Stop();
		}

		#region Method

		/// <summary>
		/// Clicks during loading are ignored, so the player cannot skip ahead of the download.
		/// </summary>
		public void OnClick()
		{
			if(this._preAssetLoading.IsLoading == false)
			{
				this._isNext = true;
			}
		}

		#endregion

		#region MediaCallBack

		private void OnMovieReady(MediaPlayerController c)
		{
			this._isReady = true;
			c.SetVolume(GameDefine.OP_MOVIE_VOLUME);
			c.Play(false);
		}

		private void OnMovieEnd(MediaPlayerController c)
		{
			if(this._preAssetLoading.IsLoading == false)
			{
				this._isNext = true;
			}
			else
			{
				// Restarts the movie so it loops until loading ends.
				c.Play(false);
			}
		}

		private void OnMovieError(MediaPlayerController c, RenderHeads.Media.AVProVideo.ErrorCode error)
		{			
			// Sets both flags and shows the error label, so neither wait blocks on the missing
			// movie.
			this._isReady = true;
			this._isNext = true;
			this._errorLabel.enabled = true;
		}

		#endregion

		private void PlayMovie()
		{
			// A new controller component is added to the texture object on each call.
			this._mediaController = this._movieTexture.gameObject.AddComponent<NGUIMediaPlayerController>();

			this._mediaController.onMediaFinished = (c) => { this.OnMovieEnd(c); };
			this._mediaController.onMediaReady = (c) => { this.OnMovieReady(c); };
			this._mediaController.onMediaError = (c, error) => { Debug.LogError(error.ToString()); this.OnMovieError(c, error); };

			this._mediaController.Load(RenderHeads.Media.AVProVideo.MediaPlayer.FileLocation.AbsolutePathOrURL, GameDefine.OP_MOVIE_URL);
		}
	}
}
