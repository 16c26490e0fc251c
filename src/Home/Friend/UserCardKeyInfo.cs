/*
 * Read-only pair of a user id and one of that user's card ids, used to request that friend's card
 * from the server.
 */
using System;

namespace Home.Friend
{
    public struct UserCardKeyInfo
    {
        public UserCardKeyInfo(String userId, string userCardId)
        {
            this.userId = userId;
            this.userCardId = userCardId;
        }

        public string userId { get; private set; }
        public string userCardId { get; private set; }
    }
}
