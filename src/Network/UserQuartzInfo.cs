
/*
 * Holds the paid and earned quartz counts from the response; all is their sum, so 100 paid and 50
 * earned gives 150.
 */
namespace Network
{
	public class UserQuartzInfo
	{
		public UserQuartzInfo( Dalnomex.Api.UserQuartzResponseDto dto )
		{
			paid = dto.paid;
			earned = dto.earned;
		}

		public int paid { get; private set; }
		public int earned { get; private set; }

		public int all {
			get { return paid + earned; }
		}
	}
}
