/*
 * Wraps the first-access check response, keeping the record only when it is non-null and reading
 * is_first_access from it.
 */
namespace Network
{
	using Dalnomex.Api;

	public class EventCheckFirstAccessInfo
	{
		private EventCheckFirstAccessResponseDto _dto = null;

		public EventCheckFirstAccessInfo(EventCheckFirstAccessResponseDto dto)
		{
			if (dto == null)
			{
				return;
			}

			this._dto = dto;
		}

		public bool isFirstAccess { get { return this._dto.is_first_access; } }
	}
}
