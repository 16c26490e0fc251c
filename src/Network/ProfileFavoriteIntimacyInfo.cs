/*
 * Read-only view over a favorite-intimacy response. level, exp, min and max pass straight through
 * from the DTO, and progress turns them into a gauge fraction.
 */
namespace Network
{
    /// <summary>
    /// お気に入り衣装の親密度情報
    /// </summary>
    public class ProfileFavoriteIntimacyInfo
    {
        // DTO
        private Dalnomex.Api.ProfileGetFavoriteIntimacyResponseData _dto;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProfileFavoriteIntimacyInfo(Dalnomex.Api.ProfileGetFavoriteIntimacyResponseData dto)
        {
            _dto = dto;
        }

		/// <summary>
		/// Level
		/// </summary>
        public int level { get { return _dto.level; } }

		/// <summary>
		/// Exp
		/// </summary>
        public int exp { get { return _dto.exp; } }

		/// <summary>
		/// Min
		/// </summary>
        public int min { get { return _dto.min; } }

        /// <summary>
        /// Max
        /// </summary>
        public int max { get { return _dto.max; } }
        
        /// <summary>
        /// 探索時のゲージ進捗を取得する
        /// </summary>
        public float progress
        {
            get
            {
                float result = 0.0f;
                // An exp of 0 or below shows an empty gauge. Otherwise the result is exp's
                // position between min and max, clamped to 1 once exp reaches max. Example: min
                // 100, max 300 and exp 250 give 150 / 200 = 0.75.
                if (exp > 0)
                {
                    result = (float)(exp - min) / (float)(max - min);
                    if (exp >= max)
                    {
                        result = 1.0f;
                    }
                }
                return result;
            }
        }
    }
}
