/*
 * Copies the user option response into a notice settings object holding the flag for other
 * notices; both are read-only after construction.
 */
namespace Network
{
	public class UserOptionInfo
	{
		public UserOptionInfo( Dalnomex.Api.UserBaseOptionsResponseData dto )
		{
			notice = new UserOptionNoticeInfo( dto.notice );
		}

		public UserOptionNoticeInfo notice { get; private set; }
	}

	public class UserOptionNoticeInfo
	{
		public UserOptionNoticeInfo( Dalnomex.Api.UserBaseOptionsNoticeResponseData dto )
		{
			other = dto.other;
		}

		// その他のお知らせ
		public bool other { get; private set; }
	}
}
