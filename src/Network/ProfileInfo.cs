using System.Collections.Generic;
using Home.Profile;
using Dalnomex.Api;

namespace Network
{
    #region ProfileInfo
    /// <summary>
    /// Builds another player's profile view from the profile response. Name, message, rank and
    /// similar values are read from the response on each access. Favorite, friend status and deck
    /// are converted once at construction. ProfileFavoriteInfo parses the favorite character's
    /// feeling and dress types into enums and maps each dress type to a dress id.
    /// </summary>
    public class ProfileInfo
    {
        private ProfileGetResponseDto _dto;

        public ProfileInfo(ProfileGetResponseDto dto, ProfileParams profileParams) {
            _dto = dto;
            // Stored as given alongside the response. This class does not use it.
            this.profileParams = profileParams;

            favorite = new ProfileFavoriteInfo(_dto.favorite);
            friendStatus = dto.friend_status;

            // The deck is sized from dto.deck, so a null deck throws here. Card order follows the
            // response.
            deck = new List<UserCardInfo>(dto.deck.Length);
            for (int i = 0; i < dto.deck.Length; i++)
            {
                // バトルで使用するパラメータは計算しない
                deck.Add(new UserCardInfo(dto.deck[i], false));
            }
        }
        
        public ProfileParams profileParams { get; private set; }
        public string name                              { get { return _dto.name; } }
        public string message                           { get { return _dto.message; } }
        public int rank                                 { get { return _dto.rank; } }
        public string invitationId                      { get { return _dto.invitation_id; } }
        public string gradeId                           { get { return _dto.grade_id; } }
        public ulong lastAccessTime                     { get { return _dto.last_access_time; } }
        public GameEnum.FriendStatus friendStatus       { get; private set; }
        public ProfileFavoriteInfo favorite             { get; private set; }
        public List<UserCardInfo> deck                  { get; private set; }
    }
    #endregion

    #region ProfileFavoriteInfo
    public class ProfileFavoriteInfo
    {
        private ProfileGetFavoriteResponseData _dto;

        public ProfileFavoriteInfo(ProfileGetFavoriteResponseData dto) {
            _dto = dto;
            // feeling is parsed once from the response string. intimacy is wrapped once from the
            // response object.
            feeling = GameEnumExtend.Parse<GameEnum.CharacterFeeling>(dto.feeling);
            intimacy = new ProfileFavoriteIntimacyInfo(dto.intimacy);

            dresses = new Dictionary<GameEnum.DressType, string>();
            if (dto.dresses != null)
            {
                foreach (var data in dto.dresses)
                {
                    var type = GameEnumExtend.Parse<GameEnum.DressType>(data.dress_type);
                    // Dictionary.Add throws if two dresses share a type, so each dress type maps
                    // to exactly one dress id.
                    dresses.Add(type, data.dress_id);
                }
            }
        }

        public string characterId { get { return _dto.character_id; } }
        public GameEnum.CharacterFeeling feeling  { get; private set; }
        public ProfileFavoriteIntimacyInfo intimacy { get; private set; }
        public Dictionary<GameEnum.DressType, string> dresses { get; private set; }
    }
    #endregion
}
