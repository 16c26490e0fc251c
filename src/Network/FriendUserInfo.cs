/*
 * Holds a friend's profile values, filled once by FriendInfo and read through IFriendUserInfo.
 */
using GameEnum;
using Dalnomex.Api;

namespace Network
{
	public class FriendUserInfo : IFriendUserInfo
	{
		public FriendUserDto dto { get; private set; }

		public string birthday { get; private set; }

		public string gradeId { get; private set; }

		public string name { get; private set; }

		public bool isNewFriend { get; private set; }

		public int rank { get; private set; }

		public bool isFavorite { get; private set; }

		public string userId { get; private set; }

		public string message { get; private set; }

		public ulong lastLogin { get; private set; }

		public FriendStatus friendStatus { get; private set; }

		/// <summary>
		/// Stores each argument unchanged: birthday stays a string and lastLogin an unconverted
		/// ulong, so any formatting is left to readers of these values. The parameter order matches
		/// the call in FriendInfo._InitializeUser.
		/// </summary>
		public FriendUserInfo(string userId, string name, string message, string birthday, string gradeId, FriendStatus friendStatus, int rank, ulong lastLogin, bool isFavorite, bool isNewFriend)
		{
			this.userId = userId;
			this.name = name;
			this.message = message;
			this.birthday = birthday;
			this.gradeId = gradeId;
			this.friendStatus = friendStatus;
			this.rank = rank;
			this.lastLogin = lastLogin;
			this.isFavorite = isFavorite;
			this.isNewFriend = isNewFriend;
		}
	}
}
