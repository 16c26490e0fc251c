/*
 * Holds the abilities equipped on one character, each with its position. The constructor copies
 * the given list entry by entry, and each UserAbilityPositionInfo builds a new UserAbilityInfo
 * from the source's fields, so the stored entries are new objects rather than the caller's
 * instances.
 */
using System.Collections.Generic;
using Dalnomex.Api;
/// <summary>
/// ユーザーのキャラに装備されいてるアビリティの情報
/// </summary>
namespace Network
{   
    /// <summary>
    /// ユーザーのキャラに装備されいてるアビリティの情報
    /// </summary>
    public class UserCharacterAbilityInfo
    {
        public string characterId { get; private set; }
        public List<UserAbilityPositionInfo> abilities;

        public UserCharacterAbilityInfo(string characterId, List<UserAbilityPositionInfo> abilities)
        {
            this.characterId = characterId;
            this.abilities = new List<UserAbilityPositionInfo>();
            abilities.ForEach((ab) => {
                this.abilities.Add(new UserAbilityPositionInfo(ab.info, ab.position));
            });
        }
    }

    public class UserAbilityPositionInfo
    {
        public UserAbilityInfo info;
        public int position;

        public UserAbilityPositionInfo(UserAbilityInfo info, int position)
        {
            // The final argument is passed as 0 instead of being copied from info.
            this.info = new UserAbilityInfo(
                info.abilityId,
                info.rarity,
                info.level,
                info.weponType,
                info.resourceId,
                info.mainEffect,
                info.subEffects,
                0);
            this.position = position;
        }
    }
}
