/*
 * Response DTO type adding no members of its own beyond ResponseDtoBase.
 */
namespace TalsaRa
{
	public class ProteusAPIDto: ResponseDtoBase
	{
		public ProteusAPIDto()
		{
		}
	}
}
