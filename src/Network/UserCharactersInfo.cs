/*
 * Keeps the player's characters as client models. UserCharactersInfo stores them in a dictionary
 * keyed by character_id, refills it wholesale from each character list response and answers
 * lookups by id. Each UserCharacterInfo wraps one response entry: simple flags are read from it on
 * demand, while weak point, mood, intimacy, time, sub-card, costume and ability data are built
 * once in its constructor. Costume checks resolve dress ids through the master data on every call.
 * UserCharacterIntimacyInfo derives a progress ratio and the points still needed from the intimacy
 * range.
 */
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// ユーザーのキャラクター情報
	/// </summary>
	public class UserCharactersInfo
	{
		/// <summary>
		/// Keyed by character_id; only UpdateCharacters writes to it.
		/// </summary>
		private Dictionary<string, UserCharacterInfo> _charaList = new Dictionary<string, UserCharacterInfo>();

		public UserCharactersInfo()
        {
        }

        #region キャラクターAPI

		/// <summary>
		/// キャラクター一覧取得APIで作ったdtoで、キャラクター情報を更新
		/// </summary>
		/// <param name="dto">Dto.</param>
		public void UpdateCharacters(UserCharacterResponseDto dto)
		{
			// Clearing first makes each update replace the whole set instead of merging into it.
			// Dictionary.Add throws ArgumentException on a repeated character_id, which leaves the
			// dictionary holding only the entries added before that point.
			this._charaList.Clear();

			//配列で返ってくるデータをDictionaryに積む
			foreach (UserCharacterCharactersResponseData data in dto.characters)
			{
				this._charaList.Add(data.character_id, new UserCharacterInfo(data));
			}
		}

        #endregion

        #region キャラクター取得

		/// <summary>
		/// ユーザーの所持してるキャラクター情報一覧を取得
		/// </summary>
		/// <returns>所持してるキャラクターのリスト</returns>
		public List<UserCharacterInfo> GetUserCharacters()
		{

			// Returns a new list on each call, so callers can change it without touching the
			// dictionary. Its order follows dictionary enumeration, not the order of the response.
			var result = new List<UserCharacterInfo> ();

			if (this._charaList != null)
			{
				foreach (KeyValuePair<string, UserCharacterInfo> pair in this._charaList)
				{
					result.Add (pair.Value);
				}
			}

			return result;
		}

		/// <summary>
		/// ユーザー所持キャラの中から、idで指定したキャラを抽出
		/// </summary>
		/// <returns>キャラクターリスト</returns>
		/// <param name="charaId">キャラクターID</param>
		public UserCharacterInfo GetUserCharacter(string charaId)
		{
			UserCharacterInfo result = null;

			// An unknown id yields null instead of throwing, so callers must check the result.
			if (!this._charaList.TryGetValue(charaId, out result)) // キーが登録済みか
			{ // 未登録なら
				return null;
			}

			return result;
		}

        /// <summary>
        /// キャラクターを持っているかどうか
        /// </summary>
        public bool HasCharacter(string charaId)
        {
            return _charaList.ContainsKey(charaId);
        }

        #endregion
    }

    /// <summary>
    /// ユーザーのキャラクター情報
    /// </summary>
    public class UserCharacterInfo
    {
        private UserCharacterCharactersResponseData dto;

        /// <summary>
        /// Converts the nested response parts into their own models once, while the plain flags
        /// below keep reading the stored dto.
        /// </summary>
        public UserCharacterInfo(UserCharacterCharactersResponseData dto)
        {
            this.dto = dto;
            this.weaponEffect = new UserCharacterWeaponEffectInfo(dto.weapon_effect);
            this.feeling = GameEnumExtend.Parse<GameEnum.CharacterFeeling>(dto.feeling);
            this.intimacy = new UserCharacterIntimacyInfo(dto.intimacy);
            this.time = new UserCharacterTimeInfo(dto.time);

            // サブカードを開放するかどうか
            isOpenSubcard = new List<bool>();
            // The list holds sub_card_count open slots followed by three closed ones. For example,
            // a count of 2 gives true, true, false, false, false, and GetSubCardCapacity counts
            // the open ones back as 2.
            for (var i = 0; i < dto.sub_card_count; i++)
            {
                isOpenSubcard.Add(true);
            }
            for (var i = 0; i < 3; i++)
            {
                isOpenSubcard.Add(false);
            }

            // コスチューム
            dresses = new SortedDictionary<GameEnum.DressType, string>();
            // The sorted dictionary orders costumes by DressType, and Add throws if two entries
            // parse to the same type. A null dresses array leaves the dictionary empty.
            if (dto.dresses != null)
            {
                foreach (UserCharacterCharactersDressesResponseData data in dto.dresses)
                {
                    GameEnum.DressType dressType = GameEnumExtend.Parse<GameEnum.DressType>(data.dress_type);
                    dresses.Add(dressType, data.dress_id);
                }
            }

            // アビリティ
            ability = new Dictionary<int, string>();
            // Slots 0 to 5 are added under their own slot number only when non-empty, so a missing
            // key means an empty slot rather than a shifted index.
            if (dto.abilities != null)
            {
                if (!string.IsNullOrEmpty(dto.abilities.ability0))
                {
                    ability.Add(0, dto.abilities.ability0);
                }

                if (!string.IsNullOrEmpty(dto.abilities.ability1))
                {
                    ability.Add(1, dto.abilities.ability1);
                }

                if (!string.IsNullOrEmpty(dto.abilities.ability2))
                {
                    ability.Add(2, dto.abilities.ability2);
                }

                if (!string.IsNullOrEmpty(dto.abilities.ability3))
                {
                    ability.Add(3, dto.abilities.ability3);
                }

                if (!string.IsNullOrEmpty(dto.abilities.ability4))
                {
                    ability.Add(4, dto.abilities.ability4);
                }

                if (!string.IsNullOrEmpty(dto.abilities.ability5))
                {
                    ability.Add(5, dto.abilities.ability5);
                }
            }
        }

        /// <summary>
        /// ユーザーキャラID
        /// </summary>
        public string characterId
        {
            get { return this.dto.character_id; }
        }

        /// <summary>
        /// 新規フラグ
        /// </summary>
        public bool isNew
        {
            get { return this.dto.is_new; }
        }

        /// <summary>
        /// ストーリーフラグ
        /// </summary>
        public bool hasNewStory
        {
            // True if either the character story flag or the card story flag is set.
            get { return this.dto.has_new_character_story || this.dto.has_new_card_story; }
        }

        /// <summary>
        /// キャラクターストーリーフラグ
        /// </summary>
        public bool hasNewCharacterStory
        {
            get { return this.dto.has_new_character_story; }
        }

        /// <summary>
        /// カードストーリーフラグ
        /// 何故かキャラクター詳細ページは使っていない！
        /// </summary>
        public bool hasNewCardStory
        {
            get { return this.dto.has_new_card_story; }
        }

        /// <summary>
        /// 衣裳新規フラグ
        /// </summary>
        public bool hasNewDress
        {
            get { return this.dto.has_new_dress; }
        }

        /// <summary>
        /// 弱点属性
        /// </summary>
        public UserCharacterWeaponEffectInfo weaponEffect { get; private set; }

        /// <summary>
        /// 気分
        /// </summary>
        public GameEnum.CharacterFeeling feeling { get; private set; }

        /// <summary>
        /// 親密度
        /// </summary>
        public UserCharacterIntimacyInfo intimacy { get; private set; }

        /// <summary>
        /// キャラクター生成日時
        /// </summary>
        public UserCharacterTimeInfo time { get; private set; }

        /// <summary>
        /// 衣装情報
        /// </summary>
        public SortedDictionary<GameEnum.DressType, string> dresses { get; private set; }

        /// <summary>
        /// アビリティ情報
        /// </summary>
        public Dictionary<int, string> ability { get; set; }

        /// <summary>
        /// サブカードを開放するかどうか
        /// </summary>
        public List<bool> isOpenSubcard { get; private set; }

        /// <summary>
        /// キャラクターが着用しているドレスのリソースIdを返す
        /// </summary>
        public List<string> GetDressResourceIds()
        {
            List<string> result = new List<string>();

            // Costumes are visited in DressType order, so the resource ids come back in that
            // order. Each id is looked up in the master data on every call.
            foreach (string userDressId in dresses.Values)
            {
                result.Add(DalnomexDataManager.GetMaster().GetDressInfo(userDressId).resourceId);
            }

            return result;
        }

        /// <summary>
        /// キャラクターが着用している衣装に耳を隠す属性がついているか
        /// </summary>
        public bool IsHideEar()
        {
            foreach (string userDressId in dresses.Values)
            {
                DressInfo info = DalnomexDataManager.GetMaster().GetDressInfo(userDressId);
                // Dress ids with no master entry are skipped, and the first dress with hideEar
                // ends the search.
                if (info != null && info.hideEar)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// キャラクターが着用している衣装に尻尾を隠す属性がついているか
        /// </summary>
        public bool IsHideTail()
        {
            foreach (string userDressId in dresses.Values)
            {
                DressInfo info = DalnomexDataManager.GetMaster().GetDressInfo(userDressId);
                // Same rule as IsHideEar, using hideTail instead.
                if (info != null && info.hideTail)
                {
                    return true;
                }
            }

            return false;
        }

		public int GetSubCardCapacity()
		{
			var result = 0;

			foreach (bool isOpen in this.isOpenSubcard) 
			{
				if (isOpen) {result += 1;}
			}

			return result;
		}
    }

    /// <summary>
    /// 親密度情報
    /// </summary>
    public class UserCharacterIntimacyInfo
    {
        public UserCharacterIntimacyInfo(UserCharacterCharactersIntimacyResponseData dto)
        {
            // The dto must be stored first, because exp, min and max below read through it.
            this.dto = dto;
            this.progress = 0f;
            if (exp > 0)
            {
                // Progress is the share of the current level range already covered: min 100, max
                // 300 and exp 250 give 150 / 200 = 0.75. An exp of 0 or less keeps it at 0, and an
                // exp at or past max sets it to exactly 1.
                progress = (float)(exp - min) / (float)(max - min);
                if (exp >= max)
                {
                    progress = 1f;
                }
            }
            // Points still needed to reach max, never negative. With max 300 and exp 250 it is 50;
            // with exp 320 it is 0.
            this.shortPoint = UnityEngine.Mathf.Max(0, max - exp);
        }

        /// <summary>
        /// 回答DTOの情報
        /// </summary>
        private UserCharacterCharactersIntimacyResponseData dto { get; set; }

        /// <summary>
        /// 親密度のレベル
        /// </summary>
        public int level
        {
            get { return this.dto.level; }
        }

        /// <summary>
        /// 親密度の経験値
        /// </summary>
        public int exp
        {
            get { return this.dto.exp; }
        }

        /// <summary>
        /// 親密度の経験値の下限
        /// </summary>
        public int min
        {
            get { return this.dto.min; }
        }

        /// <summary>
        /// 親密度の経験値の上限
        /// </summary>
        public int max
        {
            get { return this.dto.max; }
        }

        /// <summary>
        /// 親密度の到達率
        /// </summary>
        public float progress { get; private set; }

        /// <summary>
        /// 親密度の目標までの必要ポイント
        /// </summary>
        public int shortPoint { get; private set; }
    }

    /// <summary>
    /// キャラクター生成時間
    /// </summary>
    public class UserCharacterTimeInfo
    {
        /// <summary>
        /// Only stores the response; create and update read straight from it on each access.
        /// </summary>
        public UserCharacterTimeInfo(UserCharacterCharactersTimeResponseData dto)
        {
            this.dto = dto;
        }

        /// <summary>
        /// 回答DTOの情報
        /// </summary>
        private UserCharacterCharactersTimeResponseData dto { get; set; }

        /// <summary>
        /// キャラクター生成時間
        /// </summary>
        public ulong create
        {
            get { return this.dto.create; }
        }

        /// <summary>
        /// 最終キャラクター更新時間
        /// </summary>
        public ulong update
        {
            get { return this.dto.update; }
        }
    }
}
