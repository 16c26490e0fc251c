/*
 * Pairs a motion definition with the asset loader used for it, so code holding one motion also has
 * its loader.
 */
namespace Home.Mypage
{
    /// <summary>
    /// マイページで使用するモーション情報.
    /// </summary>
    public class MypageMotionInfo
    {
        /// <summary>モーション情報.</summary>
        public MotionDefine motion;
        /// <summary>Asset読み込み用Loader.</summary>
        public TalsaRa.AssetLoader motionLoader;

        /// <summary>
        /// マイページで使用するモーション情報.
        /// </summary>
        /// <param name="motion">モーション情報</param>
        /// <param name="motionLoader">Asset読み込み用Loader</param>
        public MypageMotionInfo(MotionDefine motion, TalsaRa.AssetLoader motionLoader)
        {
            // Both references are stored as given, with no null check.
            this.motion = motion;
            this.motionLoader = motionLoader;
        }
    }
}
