/*
 * Wraps an invitation response. It exposes the invitation id and count and turns the banner
 * entries into InvitationBannerInfo objects, keeping only those that have an image path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Network
{
	public class InvitationInfo
	{
		private Dalnomex.Api.InvitationGetResponseDto _dto;

		public InvitationInfo(Dalnomex.Api.InvitationGetResponseDto dto)
		{
			_dto = dto;

			if (_dto.banners != null && _dto.banners.Length > 0) {
				_bannerList = new List<InvitationBannerInfo> (_dto.banners.Length);
				Array.ForEach (_dto.banners, bannerDto => {

					InvitationBannerInfo info = new InvitationBannerInfo (bannerDto);
					// Banners without an image path are dropped. A null banner entry is dropped
					// here as well, because its constructor returns before it sets imagePath.
					if(info.imagePath!=null)
						_bannerList.Add (info);
				});
			} else {
				_bannerList = new List<InvitationBannerInfo> (0);
			}
		}

		public string invitationId { get { return _dto.invitation_id; } }
		public int invitationCount { get { return _dto.invitation_count; } }

		private List<InvitationBannerInfo> _bannerList;
		public ReadOnlyCollection<InvitationBannerInfo> BannerList
		{
			// Returns a new read-only view over the filtered list on each read.
			get { return _bannerList.AsReadOnly (); }
		}

		public class InvitationBannerInfo
		{
			public InvitationBannerInfo(Dalnomex.Api.InvitationGetBannersResponseData dto)
			{
				if (dto == null)
					return;
				
				bannerId = dto.banner_id;
				imagePath = dto.image_path;
				// Without link data the category is NONE and the notice, event and gacha series
				// ids stay null; with link data the category is parsed from the string form of
				// link.category.
				if (dto.link == null) {
					category = GameEnum.GachaBannerCategory.NONE;
				} else {


					category = GameEnumExtend.Parse<GameEnum.GachaBannerCategory> (dto.link.category.ToString ());
					noticeId = dto.link.notice_id;
					eventId = dto.link.event_id;
					gachaSeriesId = dto.link.gacha_series_id;
				}
			}

			public string bannerId { get; private set; }
			public string imagePath { get; private set; }
			public GameEnum.GachaBannerCategory category { get; private set; }
			public string noticeId { get; private set; }
			public string eventId { get; private set; }
			public string gachaSeriesId { get; private set; }
		}
	}
}
