/*
 * Puts a texture into the sibling UITexture in one of two ways: downloaded from the icon URL by
 * id, or loaded by name through an AssetLoader component that is added on first use, with an
 * optional alpha fade-in.
 */
using UnityEngine;
using System.Collections;
using System;
using TalsaRa;
using DG.Tweening;

[RequireComponent(typeof(UITexture))]
public class TextureAssetLoader : MonoBehaviourExtend
{
	private UITexture _tex;
	public UITexture texture { get {
			if (_tex == null) _tex = GetComponent<UITexture>();
			return _tex;
		}
	}
	public bool isLoading{
		get{ return assetLoader != null && assetLoader.IsLoading; }
	}

	private AssetLoader assetLoader;
	private Tween tw;
	public float tweenDuration = 0.2f;
	public bool tweenEnable = true;

	public void LoadAssetOnLocal( string path ) {
		if (path != null) {
			StartCoroutine (_LoadTexture(path));
		}
	}

	private IEnumerator _LoadTexture( string _textureId )
	{
		// The id goes between GameDefine.IAPICON_URL and a .png suffix, and the downloaded image
		// is handed to _UpdateBannerTexture.
		string IAP_TEXTURE_URL = GameDefine.IAPICON_URL + _textureId + ".png?t=1";
		yield return StartCoroutine( DalnomexBannerUtility.LoadImage( IAP_TEXTURE_URL, _UpdateBannerTexture ) );
	}
	/// <summary>
	/// Updates the banner texture.
	/// </summary>
	/// <param name="_texture">_texture.</param>
	/// <param name="success">success.</param>
	private void _UpdateBannerTexture( Texture2D _texture, bool success )
	{
		texture.mainTexture = _texture;
	}



	public void LoadAsset(string path, Action<bool> callback = null) {
		if (assetLoader == null) {
			assetLoader = this.AddComponent<AssetLoader>();
		}
		// Asking again for the asset already held reports success at once without loading it
		// again.
		if (assetLoader.assetName.Equals(path)) {
			if (callback != null) callback(true);
			return;
		}
		// The texture stays hidden while loading and is left disabled if the load fails.
		texture.enabled = false;
		assetLoader.LoadMainAsset<Texture2D>(path, (bool success, Texture2D result) => {
			// The cached UITexture reads as null once it is destroyed, so the callback still runs
			// but nothing else is touched.
			if (_tex == null) {
				if (callback != null) callback(success);
				return;
			}
			if (success) {
				texture.mainTexture = result;
				if (tweenEnable) {
					if (tw != null) tw.Kill();
					texture.alpha = 0;
					tw = DOTween.To(() => {
						return texture.alpha;
					}, (float a) => {
						texture.alpha = a;
					}, 1, tweenDuration).SetEase(Ease.OutQuad);
				}
				texture.enabled = true;
			}else {
				Debug.LogWarning("Load Faild:" + path);
			}
			if (callback != null) callback(success);
		});
	}

	/// <summary>
	/// After this, the next LoadAsset adds a new AssetLoader.
	/// </summary>
	public void Unload() {
		if (assetLoader != null) {
			Destroy(assetLoader);
			assetLoader = null;
		}
	}
}
