/*
 * Turns a gift history response into GiftHistoryInfo entries in response order, plus a
 * GiftPageInfo for its paging data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalnomex.Api;

namespace Network
{
	public class GiftHistoryListInfo
	{
		private GiftHistoryResponseDto _dto;

		private List<GiftHistoryInfo> _giftHistoryInfoList;

		private GiftPageInfo _giftPageInfo;

		/// <summary>
		/// Each read creates a new read-only wrapper over the same private list, which reflects
		/// that list and cannot modify it.
		/// </summary>
		public ReadOnlyCollection<GiftHistoryInfo> GiftHistoryInfoList => _giftHistoryInfoList.AsReadOnly();

		public GiftPageInfo PageInfo => _giftPageInfo;

		/// <summary>
		/// Counted from the raw array, which matches the wrapped list's length; 0 when the array is
		/// null.
		/// </summary>
		public int GiftHistoryListCount
		{
			get
			{
				if (_dto.list != null)
				{
					return _dto.list.Length;
				}
				return 0;
			}
		}

		public GiftHistoryListInfo(GiftHistoryResponseDto dto)
		{
			_dto = dto;
			_giftHistoryInfoList = new List<GiftHistoryInfo>();
			if (dto.list != null)
			{
				GiftHistoryListResponseData[] list = dto.list;
				foreach (GiftHistoryListResponseData dto2 in list)
				{
					_giftHistoryInfoList.Add(new GiftHistoryInfo(dto2));
				}
			}
			_giftPageInfo = new GiftPageInfo(_dto.page);
		}
	}
}
