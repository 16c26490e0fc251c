/*
 * Wraps one tutorial progress record, reading its id, current step and cleared flag from the
 * stored response data on each access.
 */
namespace Network
{
	public class UserTutorialInfo
	{
		public UserTutorialInfo( Dalnomex.Api.UserBaseTutorialResponseData data )
		{
			this.data = data;
		}

		Dalnomex.Api.UserBaseTutorialResponseData data { get; set; }

		public string tutorialId
		{
			get { return data.tutorial_id; }
		}

		public int step
		{
			get { return data.step; }
		}

		public bool isCleared
		{
			get { return data.is_cleared; }
		}
	}
}
