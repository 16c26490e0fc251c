namespace Network
{
	/// <summary>
	/// クエスト画面のバナーリンク情報
	/// </summary>
	public class QuestAreaBannerLinkInfo
	{
		/// <summary>
		/// Each getter reads this dto directly, so a null link from the server fails on first
		/// access, not at construction.
		/// </summary>
		private Dalnomex.Api.QuestBannerListListLinkResponseData dto
		{
			get;
			set;
		}

		/// <summary>
		/// カテゴリ
		/// </summary>
		public GameEnum.BannerCategory category { get { return dto.category; } }

		/// <summary>
		/// おしらせID
		/// </summary>
		public string noticeId { get { return dto.notice_id; } }

		/// <summary>
		/// イベントID
		/// </summary>
		public string eventId { get { return dto.event_id; } }

		/// <summary>
		/// ガチャシリーズID
		/// </summary>
		public string gachaSeriesId { get { return dto.gacha_series_id; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestAreaBannerLinkInfo(Dalnomex.Api.QuestBannerListListLinkResponseData dto)
		{
			// The link info only stores the dto. Which of noticeId, eventId or gachaSeriesId
			// matters depends on category.
			this.dto = dto;
		}

	} // class QuestAreaBannerLinkInfo

} // namespace Network
