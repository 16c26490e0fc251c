/*
 * Keeps only the character id from one favorites list record.
 */
using Dalnomex.Api;

namespace Network
{
	public class FavoriteInfo
	{
		public string characterId { get; private set; }

		public FavoriteInfo(FavoriteListListResponseData dto)
		{
			characterId = dto.character_id;
		}
	}
}
