/*
 * Character master data as sent by the server. The DTO holds an array of character records. Each
 * record nests a name block, a profile (age, birthday, constellation, blood type, measurements and
 * personality text) and a list of dresses. Every field has a MessagePack member index that sets
 * its position in the packed form, so renumbering or reordering indexes changes how existing
 * payloads map onto fields.
 */
using System;
using UnityEngine;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class CharacterMasterResponseDto : ResponseMasterDtoBase {
        public CharacterMasterResponseData[] data;
    }

    /// <summary>
    /// キャラクターマスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class CharacterMasterResponseData : ISerializationCallbackReceiver {
        /// <summary>
        /// The indexes run from 0 to 10 with no gaps. A new field should take the next free index
        /// so that earlier fields keep their slots.
        /// </summary>
        [MessagePackMember(0)]
        public string            character_id;
        [MessagePackMember(1)]
        public string            character_set_id;
        [MessagePackMember(2)]
        public CharacterNameResponseData name;
        [MessagePackMember(3)]
        public GameEnum.Team     team;
        [MessagePackMember(4)]
        public string            description;
        [MessagePackMember(5)]
        public string            cv;
        [MessagePackMember(6)]
        public CharacterProfileResponseData profile;
        [MessagePackMember(7)]
        public GameEnum.PersonalityType personality_type;
        [MessagePackMember(8)]
        public GameEnum.WeaponType weapon_type;
        [MessagePackMember(9)]
        public int               sequence;
        /// <summary>
        /// Each entry pairs a dress type string with a dress id.
        /// </summary>
        [MessagePackMember(10)]
        public CharacterDressesResponseData[] dresses;
        
        public void OnBeforeSerialize() {
        }
        /// <summary>
        /// Unity calls this once it has filled the fields. An empty dresses array is replaced with
        /// null, so a character with no dresses reads as null and callers must test for null rather
        /// than for Length == 0.
        /// </summary>
        public void OnAfterDeserialize() {
            if (dresses != null && dresses.Length == 0) {
                dresses = null;
            }
        }
    }

    /// <summary>
    /// 衣装情報
    /// </summary>
    [Serializable]
    public class CharacterDressesResponseData {
        [MessagePackMember(0)]
        public string dress_type;
        [MessagePackMember(1)]
        public string dress_id;
    }

    /// <summary>
    /// キャラクタープロフィール情報
    /// </summary>
    [Serializable]
    public class CharacterProfileResponseData {
        /// <summary>
        /// The profile numbers are plain ints. A zero can be a real zero or a value the payload
        /// left out, and nothing here tells the two apart.
        /// </summary>
        [MessagePackMember(0)]
        public int                   age;
        [MessagePackMember(1)]
        public CharacterProfileBirthdayResponseData birthday;
        [MessagePackMember(2)]
        public GameEnum.Constellation constellation;
        [MessagePackMember(3)]
        public GameEnum.BloodType    blood_type;
        [MessagePackMember(4)]
        public CharacterProfileMeasurementsResponseData measurements;
        [MessagePackMember(5)]
        public CharacterProfilePersonalityResponseData personality;
    }

    /// <summary>
    /// プロフィールの性格情報
    /// </summary>
    [Serializable]
    public class CharacterProfilePersonalityResponseData {
        [MessagePackMember(0)]
        public string            club;
        [MessagePackMember(1)]
        public string            hobby;
        [MessagePackMember(2)]
        public string            specialty;
        [MessagePackMember(3)]
        public string            favorite;
        [MessagePackMember(4)]
        public string            bad;
    }

    /// <summary>
    /// プロフィールのスリーサイズ情報
    /// </summary>
    [Serializable]
    public class CharacterProfileMeasurementsResponseData {
        [MessagePackMember(0)]
        public int               height;
        [MessagePackMember(1)]
        public int               weight;
        [MessagePackMember(2)]
        public int               bust;
        [MessagePackMember(3)]
        public int               waist;
        [MessagePackMember(4)]
        public int               hip;
    }

    /// <summary>
    /// プロフィールの誕生日情報
    /// </summary>
    [Serializable]
    public class CharacterProfileBirthdayResponseData {
        /// <summary>
        /// The birthday is split into month and day with no year, and nothing here checks their
        /// ranges.
        /// </summary>
        [MessagePackMember(0)]
        public int               month;
        [MessagePackMember(1)]
        public int               day;
    }

    /// <summary>
    /// キャラクター情報の名前情報
    /// </summary>
    [Serializable]
    public class CharacterNameResponseData {
        [MessagePackMember(0)]
        public string            ja;
        [MessagePackMember(1)]
        public string            en;
    }
}
