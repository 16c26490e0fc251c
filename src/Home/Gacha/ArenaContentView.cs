/*
 * Shows the selected arena gacha's description, banner and draw buttons, and slides that content
 * horizontally off and on screen when the user pages between gachas. PreLoadBannerImage fills a
 * path-keyed texture cache, and SetGachaInfo later reads that cache to set the banner.
 * ClearBanners destroys the cached textures. CloseContent stores one callback, and the close
 * coroutine runs it after the slide-out tween completes. The hide offsets are set in Start from
 * the screen width, so they stay zero vectors until Start has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Loading;
using Dalnomex;
using TalsaRa;

namespace Home.Gacha
{
	public class ArenaContentView : MonoBehaviourExtend
	{
		/// <summary>
		/// _OpenAnimation and _CloseAnimation only check for SWIPE_LEFT, which slides out to the
		/// left and in from the right; any other value, IMMIDIATE included, slides out to the right
		/// and in from the left.
		/// </summary>
		public enum AnimationType
		{
			IMMIDIATE,
			SWIPE_LEFT,
			SWIPE_RIGHT,
		}

		private const float CONTENT_CLOSE_DURATION = 0.2f;

		[SerializeField]
		private UIWidget _widget;
		[SerializeField] private UILabel _gachaInfo = null;
		[SerializeField] private GachaFireButton _gachaOnceBtn = null;
		[SerializeField] private GachaFireButton _gachaSetBtn = null;
		[SerializeField] private UILabel _gachaListBtnLabel = null;
		[SerializeField] private PossessionBox _possessionBox = null;

		[SerializeField]
		private UITexture _bnrImage = null;
		// buffer
		private Dictionary<string, Texture2D> _bannerList = new Dictionary<string, Texture2D>();

		private System.Action _onCloseContentFinished;

		/// <summary>
		/// ResetAnimation restores this raised position, while _OpenAnimation places the widget at
		/// the origin.
		/// </summary>
		private readonly Vector3 CONTENT_RESET_POSITION = new Vector3(0f, 24f, 0f);

		private Vector3 _contentHideRight;
		private Vector3 _contentHideLeft;

		private void Start()
		{
			// Offsets are one full screen width, e.g. width 1136 gives (-1136,0,0) and (1136,0,0),
			// which puts the content entirely off screen.
			_contentHideLeft = new Vector3(-1f * ScreenManager.ScreenSize.x, 0f, 0f);
			_contentHideRight = new Vector3(ScreenManager.ScreenSize.x, 0f, 0f);
		}

		private void OnDestroy()
		{
			ClearBanners();
		}

		public IEnumerator PreLoadBannerImage(GachaDataHelper gachaData)
		{
			// Clearing first destroys textures from an earlier load, so calling this again
			// replaces the cache instead of growing it.
			ClearBanners();
			List<string> imgList = gachaData.GetArenaImageBannerList();
			foreach (var path in imgList) {
				// Images load one after another, each awaited before the next; a failed load is
				// logged and leaves no cache entry for that path.
				yield return StartCoroutine(DalnomexBannerUtility.LoadImage(path, delegate(Texture2D tex, bool success) {
					if (!success) {
						Debug.LogError("Arena image banner not found. " + path);
						return;
					}
					_bannerList[path] = tex;
				}));
			}
		}

		public void ClearBanners()
		{
			foreach (Texture2D tex in _bannerList.Values) {
				// The cache owns these textures, so they are destroyed rather than merely dropped
				// from the dictionary.
				GameObject.DestroyImmediate(tex);
			}
			_bannerList.Clear();
		}

		public IEnumerator SetGachaInfo(GachaDataHelper gachaData)
		{
			var gachaInfo = gachaData.SelectedGachaInfo();
			_gachaInfo.text = gachaInfo.description;
			_gachaListBtnLabel.text = Localize.Get("gacha_arena.detail_btn.label", gachaInfo.name);
			var gachaStatus = gachaData.GetArenaGachaStatus(gachaInfo.gachaSeriesId);
			// On this early exit the description and list label are already updated, but the
			// banner and buttons keep the previous gacha's values.
			if (gachaStatus == null || gachaStatus.banner == null) {
				Debug.LogError("GachaStatus(banner) not found." + gachaInfo.gachaSeriesId);
				yield break;
			}
			_UpdateBannerTexture(gachaStatus.imageBanner.imagePath);
			// The set button appears only when a second slot exists; gachas[0] is read
			// unconditionally, so at least one slot is required.
			if (gachaStatus.gachas.Count > 1) {
				_gachaSetBtn.SetActive(true);
				_gachaSetBtn.SetGachaButtonInfo(gachaStatus.gachas[1], false);
			} else {
				_gachaSetBtn.SetActive(false);
			}
			_gachaOnceBtn.SetGachaButtonInfo(gachaStatus.gachas[0], false);
			_possessionBox.SetPossesionInfo(gachaInfo.gachaType, gachaStatus.gachas[0].consumptions);
			yield break;
		}
			
		private void _UpdateBannerTexture(string path)
		{
			Texture2D banner;
			// A path that is not in the cache leaves the current banner texture in place.
			if (_bannerList.TryGetValue(path, out banner)) {
				_bnrImage.mainTexture = banner;
			}
		}

		public void ResetAnimation()
		{
			_widget.alpha = 1f;
			_widget.transform.localPosition = CONTENT_RESET_POSITION;
		}

		public void OpenContent(AnimationType type)
		{
			StartCoroutine(_OpenAnimation(type));
		}

		public void CloseContent(AnimationType type, System.Action callback)
		{
			// Only one callback is held; calling again before the previous slide-out finishes
			// replaces the earlier callback, so that one never runs.
			_onCloseContentFinished = callback;
			StartCoroutine(_CloseAnimation(type));
		}

		private IEnumerator _OpenAnimation(AnimationType type)
		{
			_widget.transform.localPosition = Vector3.zero;
			Vector3 startPos = type == AnimationType.SWIPE_LEFT ? _contentHideRight : _contentHideLeft;
			var seq = DalnomexCommonAnimation.CommonTransition.SpecifiedSlideIn(_widget, startPos);
			yield return seq.Play().WaitForCompletion();
		}

		private IEnumerator _CloseAnimation(AnimationType type)
		{
			Vector3 dstPos = type == AnimationType.SWIPE_LEFT ? _contentHideLeft : _contentHideRight;
			var seq = DalnomexCommonAnimation.CommonTransition.SpecifiedSlideOut(_widget, dstPos);
			yield return seq.Play().WaitForCompletion();
			// The callback is cleared after being invoked, so it runs at most once per
			// CloseContent.
			if (_onCloseContentFinished != null) {
				_onCloseContentFinished();
				_onCloseContentFinished = null;
			}
		}
	}
}
