/*
 * Keeps mypage state in one instance created on first access; beforeDayTerm starts at -1 and
 * isFinishedEventLogin starts at false.
 */
namespace Home.Mypage
{
	public class MypageDataManager
	{
		static MypageDataManager _instance = null;
		public int beforeDayTerm = -1;

		public static MypageDataManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new MypageDataManager();
				}
				return _instance;
			}
		}

		public bool isFinishedEventLogin = false;
	}
}
