using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// クエスト画面のバナー情報
	/// </summary>
	public class QuestAreaBannerInfo
	{
		/// <summary>
		/// This wraps one entry of the banner list response. The getters read it directly and do
		/// not check it for null.
		/// </summary>
		private Dalnomex.Api.QuestBannerListListResponseData dto 
		{
			get;
			set;
		}

		/// <summary>
		/// バナーID
		/// </summary>
		public string bannerId { get { return dto.banner_id; } }

		/// <summary>
		/// バナー画像パス
		/// </summary>
		public string imagePath { get { return dto.image_path; } }

		/// <summary>
		/// リンク情報
		/// </summary>
		public QuestAreaBannerLinkInfo link
		{
			get;
			private set;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestAreaBannerInfo(Dalnomex.Api.QuestBannerListListResponseData dto)
		{
			this.dto = dto;
			// The link is built once, here, from dto.link. Its own getters will throw if dto.link
			// was null.
			this.link = new QuestAreaBannerLinkInfo(dto.link);
		}

		/// <summary>
		/// 作成する
		/// </summary>
		public static List<QuestAreaBannerInfo> Create(Dalnomex.Api.QuestBannerListResponseDto dto)
		{
			// A null response or a null list gives an empty list, never null. Entries keep the
			// server order.
			var infos = new List<QuestAreaBannerInfo>();

			if (dto != null && dto.list != null)
			{
				foreach (var info in dto.list)
				{
					infos.Add(new QuestAreaBannerInfo(info));
				}
			}

			return infos;
		}

	} // class QuestAreaBannerInfo

} // namespace Network
