/*
 * Converts a friend list response into follow and follower lists of FriendInfo, keeping response
 * order, and copies the two limits. Array.ForEach throws ArgumentNullException when either array
 * is null, so both must be present.
 */
using System;
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	public class FriendListInfo
	{
		public FriendDto dto { get; private set; }

		public List<IFriendInfo> follows { get; private set; }

		public List<IFriendInfo> followers { get; private set; }

		public int followLimit { get; private set; }

		public int followerLimit { get; private set; }

		public FriendListInfo(FriendListResponseDto dto)
		{
			follows = new List<IFriendInfo>();
			Array.ForEach(dto.follows, delegate(FriendListFollowsResponseData follow)
			{
				follows.Add(new FriendInfo(follow));
			});
			followers = new List<IFriendInfo>();
			Array.ForEach(dto.followers, delegate(FriendListFollowersResponseData follower)
			{
				followers.Add(new FriendInfo(follower));
			});
			followLimit = dto.follow_limit;
			followerLimit = dto.follower_limit;
		}
	}
}
