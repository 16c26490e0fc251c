/*
 * Bit flags naming APIs that can be updated. Each member is a distinct power of two, so several
 * can be combined with bitwise OR.
 */
using System;

namespace Network
{
    /// <summary>
    /// 更新可能なAPIを示すビットフラグ列挙
    /// </summary>
    [Flags]
    public enum UpdateableApi
    {
        /// <summary>
        /// None is zero, meaning no flags; for example, UserBase | UserCards gives 33.
        /// </summary>
        None = 0,

        UserBase = 1,
        UserQuartz = 2,
        UserCharacters = 4,
        UserDress = 8,
        UserAbility = 16,
        UserCards = 32,
        UserDeck = 64,
        ItemList = 128,
        UserKeyItem = 256,
        UserAlbum = 512,
        MaintenanceGet = 2048,
        UserStage = 4096,
        FavoriteList = 8192,
        UserVoice = 16384,
        UserAccess = 32768,
        UserChargeBonus = 65536,
        VRKaraoke = 131072,
    }
}
