/*
 * Exposes the total, limit and offset of a gift history page, read live from the wrapped record.
 */
using Dalnomex.Api;

namespace Network
{
	public class GiftPageInfo
	{
		private GiftHistoryPageResponseData _dto;

		public int total => _dto.total;

		public int limit => _dto.limit;

		public int offset => _dto.offset;

		public GiftPageInfo(GiftHistoryPageResponseData dto)
		{
			_dto = dto;
		}
	}
}
