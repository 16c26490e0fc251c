/*
 * Wraps one My Page banner list entry and its link target. The link is wrapped once at
 * construction, and every other value is read through to the stored data. MypageBannerLinkInfo
 * exposes the link's category together with the ids that a banner of that category can point at.
 */
using Dalnomex.Api;

namespace Network
{
    public class MypageBannerInfo
    {
        public MypageBannerInfo(MypageBannerListListResponseData data)
        {
            this.data = data;

            // data.link is stored without a check, so a missing link only fails when a link
            // property is read.
            this.link = new MypageBannerLinkInfo(data.link);
        }

        private MypageBannerListListResponseData data { get; set; }

        public string bannerId { get { return data.banner_id; } }
        public string imagePath { get { return data.image_path; } }
        public MypageBannerLinkInfo link { get; private set; }
    }

    public class MypageBannerLinkInfo
    {
        public MypageBannerLinkInfo(MypageBannerListListLinkResponseData data)
        {
            this.data = data;
        }

        private MypageBannerListListLinkResponseData data { get; set; }

        /// <summary>
        /// category arrives already typed as GameEnum.BannerCategory. The id properties below are
        /// plain strings from the response.
        /// </summary>
        public GameEnum.BannerCategory category { get { return data.category; } }
        public string noticeId { get { return data.notice_id; } }
        public string eventId { get { return data.event_id; } }
        public string gachaSeriesId { get { return data.gacha_series_id; } }
        public string smallCategoryId { get { return data.small_category_id; } }
        public string largeCategoryId { get { return data.large_category_id; } }
        public string missionId { get { return data.mission_id; } }
    }
}
