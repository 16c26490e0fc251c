/*
 * Turns a favorites response into a list of FavoriteInfo entries and answers membership queries
 * against it. A null response or a null list yields an empty list rather than null.
 */
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	public class FavoriteListInfo
	{
		public FavoriteListResponseDto dto { get; private set; }

		public List<FavoriteInfo> list { get; private set; }

		public bool isActuallyEmpty => dto.is_actually_empty;

		public FavoriteListInfo(FavoriteListResponseDto dto)
		{
			this.dto = dto;
			list = new List<FavoriteInfo>();
			if (dto != null && dto.list != null)
			{
				FavoriteListListResponseData[] array = dto.list;
				foreach (FavoriteListListResponseData dto2 in array)
				{
					list.Add(new FavoriteInfo(dto2));
				}
			}
		}

		/// <summary>
		/// Linear scan using string equality; returns false when the list is empty.
		/// </summary>
		public bool Contains(string characterId)
		{
			foreach (FavoriteInfo item in list)
			{
				if (item.characterId == characterId)
				{
					return true;
				}
			}
			return false;
		}
	}
}
