/*
 * Turns gacha list responses into lookup objects. Normal and arena series are stored in separate
 * dictionaries keyed by series id, and each series owns its slots and banners. UserGachaSlotInfo
 * merges slot data from list, fetch and draw-next responses and derives a single price from the
 * consumption entries. UpdateArenaGachaStatus swaps in a freshly fetched arena series and keeps
 * the banners of the entry it replaces, because the fetch-based constructor sets no image banner.
 */
using System.Collections.Generic;

namespace Network
{
	public class UserGachaListInfo
	{
		public UserGachaListInfo (Dalnomex.Api.GachaListResponseDto dto)
		{
			normal = new Dictionary<string, UserNormalGachaInfo> ();
			if (dto.normal != null) {
				foreach (Dalnomex.Api.GachaListNormalResponseData gachaData in dto.normal) {
					// Dictionary.Add throws ArgumentException if the response lists the same
					// series id twice, and a null list leaves the dictionary empty.
					normal.Add ( gachaData.gacha_series_id, new UserNormalGachaInfo ( gachaData ) );
				}
			}

			arena = new Dictionary<string, UserArenaGachaInfo> ();
			if (dto.arena != null) {
				foreach (Dalnomex.Api.GachaListArenaResponseData gachaData in dto.arena) {
					arena.Add (gachaData.gacha_series_id, new UserArenaGachaInfo (gachaData));
				}
			}
		}

		public Dictionary<string, UserNormalGachaInfo> normal { get; private set; }
		public Dictionary<string, UserArenaGachaInfo> arena { get; private set; }

		/// <summary>
		/// 所有のGachaSeriesIdを返す処理.
		/// </summary>
		/// <returns>The all gacha series identifier.</returns>
		public List<string> GetAllGachaSeriesId() {
			List<string> retValue = new List<string> ();
			// Normal ids come first, then arena ids, and an id present in both dictionaries
			// appears twice.
			retValue.AddRange ( normal.Keys );
			retValue.AddRange ( arena.Keys );
			return retValue;
		}

		public UserNormalGachaInfo GetNormalGachaInfo( string gachaSeriesId ) {
			UserNormalGachaInfo retValue;
			// Returns null for an unknown id, because TryGetValue leaves the out value at its
			// default.
			normal.TryGetValue (gachaSeriesId, out retValue);
			return retValue;
		}

		public UserArenaGachaInfo GetArenaGachaInfo( string gachaSeriesId ) {
			UserArenaGachaInfo retValue;
			arena.TryGetValue (gachaSeriesId, out retValue);
			return retValue;
		}

		public void UpdateArenaGachaStatus( UserArenaGachaInfo aInfo)
		{
			// The series id must already be a key in arena, or the indexer throws
			// KeyNotFoundException. The old entry's banners are copied onto aInfo before the
			// replacement so they survive it.
			aInfo.UpdateBanner(arena[aInfo.gachaSeriesId].banner,arena[aInfo.gachaSeriesId].imageBanner);
			arena[aInfo.gachaSeriesId] = aInfo;
		}
	}

	/// <summary>
	/// Dalnomex.Api.GachaListNormalResponseData から情報をコピー
	/// </summary>
	public class UserNormalGachaInfo
	{
		public UserNormalGachaInfo (Dalnomex.Api.GachaListNormalResponseData dto)
		{
			gachaSeriesId = dto.gacha_series_id;
			gachas = new List<UserGachaSlotInfo> ();
			if (dto.gachas != null) {
				foreach (Dalnomex.Api.GachaListNormalGachasResponseData gachaDto in dto.gachas) {
					gachas.Add (new UserGachaSlotInfo (gachaDto, dto.gacha_series_id));
				}
			}
			// The first banner becomes the list banner, and the second, when present, the detail
			// banner. With no banners, both stay null.
			if (dto.banners != null && dto.banners.Length > 0) {
				banner = new UserGachaBannerInfo (dto.banners [0]);
				detailBanner = dto.banners.Length >= 2 ? new UserGachaBannerInfo (dto.banners [1]) : null;
			}
		}

		public string gachaSeriesId { get; private set; }
		public List<UserGachaSlotInfo> gachas { get; private set; }
		public UserGachaBannerInfo banner { get; private set; }
		public UserGachaBannerInfo detailBanner { get; private set; }

		public UserGachaSlotInfo GetSlotInfo( string gacha_id, int drawCount ) {
			// List.Find returns null when no slot matches both the gacha id and the draw count, so
			// a series can hold one slot per gacha id and draw count pair.
			return gachas.Find ( (UserGachaSlotInfo slot) => slot.gachaId == gacha_id && slot.drawCount == drawCount );
		}

	}

	/// <summary>
	/// Holds one banner's image and link target. The three constructors copy the same fields from
	/// three response shapes.
	/// </summary>
	public class UserGachaBannerInfo
	{
		public UserGachaBannerInfo (Dalnomex.Api.GachaListNormalBannersResponseData dto)
		{
			this.bannerId = dto.banner_id;
			this.imagePath = dto.image_path;
			// With no link, the category is NONE and every link id stays null.
			if (dto.link == null)
				this.category = GameEnum.GachaBannerCategory.NONE;
			else {
				// The category is turned into text and parsed into the local enum, so its name
				// must match a GachaBannerCategory member.
				this.category = GameEnumExtend.Parse<GameEnum.GachaBannerCategory> (dto.link.category.ToString ());
				this.noticeId = dto.link.notice_id;
				this.eventId = dto.link.event_id;
				this.gachaSeriesId = dto.link.gacha_series_id;
				this.exchangeId = dto.link.exchange_id;
			}
		}

		public UserGachaBannerInfo (Dalnomex.Api.GachaListArenaBannersResponseData dto)
		{
			this.bannerId = dto.banner_id;
			this.imagePath = dto.image_path;
			if (dto.link == null)
				this.category = GameEnum.GachaBannerCategory.NONE;
			else {
				this.category = GameEnumExtend.Parse<GameEnum.GachaBannerCategory> (dto.link.category.ToString ());
				this.noticeId = dto.link.notice_id;
				this.eventId = dto.link.event_id;
				this.gachaSeriesId = dto.link.gacha_series_id;
				this.exchangeId = dto.link.exchange_id;
			}
		}	
		public UserGachaBannerInfo (Dalnomex.Api.GachaGetBannersResponseData dto)
		{
			this.bannerId = dto.banner_id;
			this.imagePath = dto.image_path;
			if (dto.link == null)
				this.category = GameEnum.GachaBannerCategory.NONE;
			else {
				this.category = GameEnumExtend.Parse<GameEnum.GachaBannerCategory> (dto.link.category.ToString ());
				this.noticeId = dto.link.notice_id;
				this.eventId = dto.link.event_id;
				this.gachaSeriesId = dto.link.gacha_series_id;
				this.exchangeId = dto.link.exchange_id;
			}
		}	

		public string bannerId { get; private set; }
		public string imagePath { get; private set; }
		public GameEnum.GachaBannerCategory category { get; private set; }
		public string noticeId { get; private set; }
		public string eventId { get; private set; }
		public string gachaSeriesId { get; private set; }
		public string exchangeId { get; private set; }
	}

	public class UserArenaGachaInfo
	{
		public UserArenaGachaInfo (Dalnomex.Api.GachaListArenaResponseData dto)
		{
			gachaSeriesId = dto.gacha_series_id;
			gachas = new List<UserGachaSlotInfo> ();
			if (dto.gachas != null) {
				foreach (Dalnomex.Api.GachaListArenaGachasResponseData gachaDto in dto.gachas) {
					gachas.Add (new UserGachaSlotInfo (gachaDto, dto.gacha_series_id));
				}
				// Slots are ordered by ascending draw count, so slots with counts 10 and 1 end up
				// as 1, then 10.
				gachas.Sort ((UserGachaSlotInfo a, UserGachaSlotInfo b) => a.drawCount - b.drawCount);
			}
			if (dto.banners != null && dto.banners.Length > 0) {
				banner = new UserGachaBannerInfo (dto.banners [0]);
				// With a single banner, imageBanner is built from that same banner, so both
				// properties are non-null whenever any banner exists.
				if (dto.banners.Length < 2) {
					imageBanner = new UserGachaBannerInfo (dto.banners [0]);						
				} else {
					imageBanner = new UserGachaBannerInfo (dto.banners [1]);
				}
			}
		}
		/// <summary>
		/// Built from a single-series fetch, which reads only the first banner, so imageBanner
		/// stays null until UpdateBanner sets it.
		/// </summary>
		public UserArenaGachaInfo (Dalnomex.Api.GachaGetResponseDto dto)
		{
			gachaSeriesId = dto.gacha_series_id;
			gachas = new List<UserGachaSlotInfo> ();
			if (dto.gachas != null) {
				foreach (Dalnomex.Api.GachaGetGachasResponseData gachaDto in dto.gachas) {
					gachas.Add (new UserGachaSlotInfo (gachaDto, dto.gacha_series_id));
				}
				gachas.Sort ((UserGachaSlotInfo a, UserGachaSlotInfo b) => a.drawCount - b.drawCount);
			}
			if (dto.banners != null && dto.banners.Length > 0) {
				banner = new UserGachaBannerInfo (dto.banners [0]);
			}
		}

		public string gachaSeriesId { get; private set; }
		public List<UserGachaSlotInfo> gachas { get; private set; }
		public UserGachaBannerInfo banner { get; private set; }
		public UserGachaBannerInfo imageBanner { get; private set; }

		public void UpdateBanner(UserGachaBannerInfo bnr,UserGachaBannerInfo imgBnr)
		{
			banner = bnr;
			imageBanner = imgBnr;
		}
	}

	/// <summary>
	/// ガチャスロットのパラメータ群.
	/// 
	/// Dalnomex.Api.GachaListNormalResponseData から値をコピーする点と、ガチャ抽選API、ガチャ次の結果取得APIから
	/// 値をコピーする、という点を共通処理にしました.
	/// </summary>
	public class UserGachaSlotInfo
	{

		/// <summary>
		/// The list-based constructors also copy the additional box history. A missing history
		/// gives an empty list, not null.
		/// </summary>
		public UserGachaSlotInfo (Dalnomex.Api.GachaListNormalGachasResponseData dto, string gacha_series_id)
		{
			_Initialize (dto.gacha_id, dto.draw_count, dto.err_code, dto.consumptions, dto.draw_remain_count);
			gachaSeriesId = gacha_series_id;
			additionalBoxHistory = new List<UserGachaAdditionalBoxHistory> ();
			if (dto.additional_box_gacha_history != null) {
				foreach (Dalnomex.Api.GachaListNormalGachasAdditionalBoxGachaHistoryResponseData history in dto.additional_box_gacha_history) {
					additionalBoxHistory.Add (new UserGachaAdditionalBoxHistory (history));
				}
			}
		}
		public UserGachaSlotInfo (Dalnomex.Api.GachaListArenaGachasResponseData dto, string gacha_series_id)
		{
			_Initialize (dto.gacha_id, dto.draw_count, dto.err_code, dto.consumptions, dto.draw_remain_count);
			gachaSeriesId = gacha_series_id;
			additionalBoxHistory = new List<UserGachaAdditionalBoxHistory> ();
			if (dto.additional_box_gacha_history != null) {
				foreach (Dalnomex.Api.GachaListArenaGachasAdditionalBoxGachaHistoryResponseData history in dto.additional_box_gacha_history) {
					additionalBoxHistory.Add (new UserGachaAdditionalBoxHistory (history));
				}
			}
		}
		/// <summary>
		/// The draw-next and fetch constructors carry no box history, so additionalBoxHistory stays
		/// null for these slots.
		/// </summary>
		public UserGachaSlotInfo (Dalnomex.Api.GachaDrawNextGachaResponseData dto)
		{
			_Initialize (dto.gacha_id, dto.draw_count, dto.err_code, dto.consumptions, dto.draw_remain_count);
			gachaSeriesId = dto.gacha_series_id;
		}
		public UserGachaSlotInfo (Dalnomex.Api.GachaGetGachasResponseData dto, string gacha_series_id)
		{
			_Initialize (dto.gacha_id, dto.draw_count, dto.err_code, dto.consumptions, dto.draw_remain_count);
			gachaSeriesId = gacha_series_id;
		}

		public string gachaId { get; private set; }
		public string gachaSeriesId { get; private set; }
		public int drawCount { get; private set; }
		public GameEnum.GachaErrCode errCode { get; private set; }
		/// <summary>
		/// Set by _Initialize from the first entry of one of the consumption lists, and 0 when none
		/// has entries.
		/// </summary>
		public int price { get; private set; }
		public Dalnomex.Api.ConsumptionDto consumptions { get; private set; }
		public int drawRemainCount { get; private set; }
		public List<UserGachaAdditionalBoxHistory> additionalBoxHistory{get; private set;}

		private void _Initialize (string gachaId, int drawCount, GameEnum.GachaErrCode errCode, Dalnomex.Api.ConsumptionDto consumptions, int drawRemainCount)
		{
			this.gachaId = gachaId;
			this.drawCount = drawCount;
			this.errCode = errCode;
			this.consumptions = consumptions;
			this.drawRemainCount = drawRemainCount;
			price = 0;
			// The checks run in the order quartz, paid quartz, item, and each non-empty list
			// overwrites price, so the last one wins. Quartz 300 together with item 1 gives price
			// 1. The consumptions object itself is read unguarded and must be present.
			if (consumptions.quartz != null && consumptions.quartz.Length > 0) {
				price = consumptions.quartz [0].quantity;
			}
			if (consumptions.paid_quartz != null && consumptions.paid_quartz.Length > 0) {
				price = consumptions.paid_quartz [0].quantity;
			}
			if (consumptions.item != null && consumptions.item.Length > 0) {
				price = consumptions.item [0].quantity;
			}
		}

		/// <summary>
		/// An overload for callers that have no remaining count, which is recorded as 0.
		/// </summary>
		private void _Initialize (string gachaId, int drawCount, GameEnum.GachaErrCode errCode, Dalnomex.Api.ConsumptionDto consumptions)
		{
			_Initialize (gachaId, drawCount, errCode, consumptions, 0);
		}
	}

	/// <summary>
	/// Records how many of one prize came from an additional box. The two constructors copy from
	/// the arena and the normal history shapes.
	/// </summary>
	public class UserGachaAdditionalBoxHistory
	{
		public UserGachaAdditionalBoxHistory (Dalnomex.Api.GachaListArenaGachasAdditionalBoxGachaHistoryResponseData data)
		{
			this.prizeId = data.prize_id;
			this.count = data.count;
		}

		public UserGachaAdditionalBoxHistory (Dalnomex.Api.GachaListNormalGachasAdditionalBoxGachaHistoryResponseData data)
		{
			this.prizeId = data.prize_id;
			this.count = data.count;
		}

		public string prizeId { get; private set; }
		public int count { get; private set; }
	}
}
