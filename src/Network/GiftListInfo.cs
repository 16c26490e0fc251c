/*
 * Builds GiftInfo entries from a gift list response and decides once, in the constructor, whether
 * nothing in it can be received.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalnomex.Api;

namespace Network
{
	public class GiftListInfo
	{
		private GiftListResponseDto dto;

		private List<GiftInfo> _giftInfoList;

		public ReadOnlyCollection<GiftInfo> GiftInfoList => _giftInfoList.AsReadOnly();

		public GiftListPageResponseData GiftListInfoPage => dto.page;

		public int GiftBoxListCount
		{
			get
			{
				if (dto.list != null)
				{
					return dto.list.Length;
				}
				return 0;
			}
		}

		public bool IsAllNotReceivable { get; private set; }

		public GiftListInfo(GiftListResponseDto dto)
		{
			this.dto = dto;
			if (dto.list != null)
			{
				_giftInfoList = new List<GiftInfo>(dto.list.Length);
				GiftListListResponseData[] list = dto.list;
				foreach (GiftListListResponseData dto2 in list)
				{
					_giftInfoList.Add(new GiftInfo(dto2));
				}
				List<GiftInfo> giftInfos = _giftInfoList.FindAll((GiftInfo giftInfo) => !string.IsNullOrEmpty(giftInfo.errCode));
				// True when no gift is receivable, or when every gift has an error code and the
				// page reports is_empty. Example: two gifts, one receivable, both with error codes
				// and is_empty true gives true. An empty array also gives true, because Exists
				// finds nothing.
				IsAllNotReceivable = !_giftInfoList.Exists((GiftInfo e) => e.isReceivable) || (giftInfos.Count == _giftInfoList.Count && GiftListInfoPage.is_empty);
			}
			else
			{
				_giftInfoList = new List<GiftInfo>(0);
				// A null array counts as nothing receivable and leaves an empty, non-null list
				// behind GiftInfoList.
				IsAllNotReceivable = true;
			}
		}
	}
}
