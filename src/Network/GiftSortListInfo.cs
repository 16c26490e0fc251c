/*
 * Mirrors GiftListInfo for the sorted gift list response, producing GiftSortInfo entries and the
 * same IsAllNotReceivable flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalnomex.Api;

namespace Network
{
	public class GiftSortListInfo
	{
		private GiftSortListResponseDto dto;

		private List<GiftSortInfo> _giftInfoList;

		public ReadOnlyCollection<GiftSortInfo> GiftInfoList => _giftInfoList.AsReadOnly();

		public GiftSortListPageResponseData GiftListInfoPage => dto.page;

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

		public GiftSortListInfo(GiftSortListResponseDto dto)
		{
			this.dto = dto;
			if (dto.list != null)
			{
				_giftInfoList = new List<GiftSortInfo>(dto.list.Length);
				GiftSortListListResponseData[] list = dto.list;
				foreach (GiftSortListListResponseData dto2 in list)
				{
					_giftInfoList.Add(new GiftSortInfo(dto2));
				}
				List<GiftSortInfo> giftInfos = _giftInfoList.FindAll((GiftSortInfo giftInfo) => !string.IsNullOrEmpty(giftInfo.errCode));
				// Same rule as the unsorted list: true if nothing is receivable, or if all entries
				// carry an error code and the page is_empty. Example: three entries, none
				// receivable, gives true whatever their error codes.
				IsAllNotReceivable = !_giftInfoList.Exists((GiftSortInfo e) => e.isReceivable) || (giftInfos.Count == _giftInfoList.Count && GiftListInfoPage.is_empty);
			}
			else
			{
				// A null array counts as nothing receivable and still leaves GiftInfoList an
				// empty, non-null collection.
				_giftInfoList = new List<GiftSortInfo>(0);
				IsAllNotReceivable = true;
			}
		}
	}
}
