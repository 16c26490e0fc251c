/*
 * Caches downloaded banner textures by path so each banner is fetched once and handed to callers
 * through a callback. A cached path answers at once; otherwise a coroutine loads the image and, on
 * success, stores it before invoking the callback. The cache owns the textures: ClearBanners
 * destroys every one, so callers must not keep using a texture after that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Home.Playback
{
    public class EventBannerHolder : TalsaRa.MonoBehaviourExtend
    {
        private const int DEFAULT_BANNER_WIDTH = 640;
        private const int DEFAULT_BANNER_HEIGHT = 140;

        /// <summary>
        /// Keyed by the path passed to GetBannerTexture2D; every value is destroyed by
        /// ClearBanners.
        /// </summary>
        private Dictionary<string, Texture2D> _bannerList = new Dictionary<string, Texture2D>();

        public void ClearBanners()
        {
            foreach (var texture in _bannerList.Values)
            {
                DestroyImmediate(texture);
            }
            _bannerList.Clear();
        }

        public void GetBannerTexture2D(string path, Action<Texture2D> onLoadFinished)
        {
            Texture2D tex;
            if (_bannerList.TryGetValue(path, out tex))
            {
                onLoadFinished(tex);
            }
            else
            {
                // Two requests for the same uncached path load twice, and the later load is dropped
                // in favour of the texture already cached.
                StartCoroutine(DalnomexBannerUtility.LoadImage(path, (tx, success) =>
                {
                    // On a failed load the error is logged and onLoadFinished is never called.
                    if (success == false)
                    {
                        Debug.LogError("バナー画像取得失敗: " + path);
                        return;
                    }

                    Texture2D cached;
                    if (_bannerList.TryGetValue(path, out cached))
                    {
                        if (cached != tx)
                        {
                            DestroyImmediate(tx);
                        }
                        onLoadFinished(cached);
                        return;
                    }

                    _bannerList.Add(path, tx);
                    onLoadFinished(tx);
                }));
            }
        }
    }
}
