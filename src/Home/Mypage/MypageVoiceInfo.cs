using UnityEngine;

namespace Home.Mypage
{
    /// <summary>
    /// マイページで使用するボイス情報.
    /// </summary>
    public class MypageVoiceInfo
    {
        /// <summary>AudioClip.</summary>
        public AudioClip clip;
        /// <summary>Asset読み込み用Loader.</summary>
        public TalsaRa.AssetLoader loader;

        /// <summary>
        /// マイページで使用するボイス情報を返す.
        /// </summary>
        /// <param name="clip">AudioClip</param>
        /// <param name="loader">Asset読み込み用Loader</param>
        public MypageVoiceInfo(AudioClip clip, TalsaRa.AssetLoader loader)
        {
            // Keeps the clip with the loader that produced it, so the loader stays reachable while
            // the clip is in use.
            this.clip = clip;
            this.loader = loader;
        }
    }
}
