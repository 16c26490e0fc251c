/*
 * Keeps the player's state in one object, filled piecemeal from separate server responses. Most
 * Update or Set methods replace or rebuild one section (base profile, stamina, battle points,
 * cards, abilities, items, stages, decks, characters, dresses and others), and the matching
 * getters return whatever was last stored, often null when that section was never loaded. Areas
 * and stages are created lazily on first lookup when the master data knows the id, then cached.
 * Some values are derived at read time instead of stored, such as battle points recovered since
 * the last server snapshot and the follow limit for the current rank.
 */
namespace Network
{
    using GameEnum;
    using Dalnomex;
    using Dalnomex.Api;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
	using System.Linq;

    #region ユーザー情報

    /// <summary>
    /// Each section has its own private field and update method, so refreshing one response type
    /// leaves the other sections untouched.
    /// </summary>
    public class UserInfo : IUserInfo
    {
		// for user_stamina
		private UserStaminaInfo _userStamina;
		// for user_bp
		private int _bpCurrent;
		/// <summary>
		/// _bpCurrent and _bpLastRecoverd are the server's snapshot; bpCount and
		/// bpRecoverRemainTime add recovery on top of them each time they are read.
		/// </summary>
		private ulong _bpLastRecoverd;
		// for quest
		private UserQuestInfo _userQuestInfo;
		// for deck
		private UserAllDecksInfo userDeckList;
		// for user chara
		private UserCharactersInfo _userCharactersInfo;
		// for user dress
		private UserDressesInfo _userDressesInfo;
		// for album
		private UserAlbumInfo _userAlbum;
		// for voice
		private UserVoiceInfo _userVoice;
		// for charge bonus
		private Dictionary<string, UserChargeBonusInfo> _userChargeBonuses;
		// for tutorial
		private Dictionary<string, UserTutorialInfo> _tutorialDic;
		// for access
		private UserAccessInfo _userAccessInfo;
		// for key item
		private UserKeyItemListInfo _userKeyItemInfo;
		// for vr karaoke
		private UserVRKaraokeListInfo _userVRKaraokeInfo;

		public UserInfo()
		{
		}

		#region --update--
		/// <summary>
		/// Copies the profile fields, then delegates nested sections to the other update methods;
		/// this is the only route into UpdateTutorial. The rank becomes level, which followLimit
		/// later uses. birthday is replaced only when the string is non-empty, so an empty value
		/// keeps any earlier birthday.
		/// </summary>
		public void UpdateBase(Dalnomex.Api.UserBaseResponseDto dto)
		{
			userId = dto.user_id;
			name = dto.name;
			level = dto.rank;
			luna = dto.luna;
			trainingLimit = dto.training_limit;
			supportPoint = dto.support_point;
			nextDateTime = dto.next_day_time;
			createTime = dto.created_time;
			displayStoreReview = dto.display_store_review;
			if (!string.IsNullOrEmpty(dto.birthday))
			{
				birthday = new DayInfo(dto.birthday);
			}
			invitationId = dto.invitation_id;
			UpdateCardLimit(dto.card_limit);
			UpdateExp(dto.exp);
			UpdateStamina(dto.stamina);
			UpdateBp(dto.bp);
			UpdateOption(dto.options);
			UpdateTutorial(dto.tutorial);
		}

		public void UpdateStamina(Dalnomex.Api.UserBaseStaminaResponseData dto)
		{
			// Replaces the stamina record wholesale; the life getters read from it, so this method
			// (or UpdateBase) must have run before they are used.
			_userStamina = new UserStaminaInfo(dto);
		}

		public void UpdateBp(Dalnomex.Api.UserBaseBpResponseData dto)
		{
			// Stores the snapshot only; recovery is not applied here.
			_bpCurrent = dto.current;
			_bpLastRecoverd = dto.last_recovered;
			maxBpCount = dto.max;
		}

		public void UpdateExp(Dalnomex.Api.UserBaseExpResponseData dto)
		{
			expCurrent = dto.current;
			expStart = dto.start;
			expEnd = dto.end;
		}

		public void UpdateConsumption(Dalnomex.Api.ConsumptionDto dto)
		{
		}

		public void UpdateOption(Dalnomex.Api.UserBaseOptionsResponseData dto)
		{
			// When options or their notice part are missing, a default is built with notice.other
			// set to true, so option is never null after this call.
			if (dto == null || dto.notice == null)
			{
				dto = new Dalnomex.Api.UserBaseOptionsResponseData();
				dto.notice = new Dalnomex.Api.UserBaseOptionsNoticeResponseData();
				dto.notice.other = true;
			}
			option = new UserOptionInfo(dto);
		}
		#endregion
       
		#region --getter--
		public string userId { get; set; }
		public string name { get; set; }
		public string nickname { get; set; }
		public string last_name { get; set; }
		public string first_name { get; set; }
		public int level { get; set; }
		public DayInfo birthday { get; set; }
		public int expCurrent { get; set; }
		public int expStart { get; set; }
		public int expEnd { get; set; }
		/// <summary>
		/// These four getters read from _userStamina, which exists only after UpdateStamina has
		/// run.
		/// </summary>
		public int lifeCount { get { return _userStamina.lifecount; } }
		public int maxLifeCount { get { return _userStamina.maxLifecount; } }
		public ulong lifeRecoverTime { get { return _userStamina.lifeRecoverTime; } }
		public ulong lifeRecoverRemainTime { get { return _userStamina.lifeRecoverRemainTime; } }
		public ulong nextDateTime { get; private set; }
		public ulong createTime { get; private set; }
		public string invitationId { get; private set; }
		public bool displayStoreReview { get; private set; }
		/// <summary>
		/// Adds one point per 3,600,000 units of time elapsed since last_recovered (an hour when
		/// times are in milliseconds), rounded down and capped at maxBpCount. For example, with
		/// current 3, max 5 and 9,000,000 elapsed, floor(2.5) is 2 and min(5, 5) gives 5. A
		/// non-positive difference returns the stored count.
		/// </summary>
		public int bpCount
		{
			get
			{
				long timeDiff = (long)(DalnomexDataManager.GetTimeInfo().Now - _bpLastRecoverd);
				if (timeDiff > 0)
				{
					double bpRecoverCount = timeDiff / (60.0 * 60.0 * 1000.0);
					return Math.Min(maxBpCount, (_bpCurrent + (int)Math.Floor(bpRecoverCount)));
				}
				return _bpCurrent;
			}
		}
		public ulong bpRecoverRemainTime
		{
			get
			{
				// Time until full is 3,600,000 per missing point minus the time already elapsed,
				// clamped at 0. For example, max 5, current 3 and 2,000,000 elapsed give 7,200,000
				// - 2,000,000 = 5,200,000.
				long remind = 60L * 60L * 1000L * (maxBpCount - _bpCurrent) - (long)(DalnomexDataManager.GetTimeInfo().Now - _bpLastRecoverd);
				if (remind > 0)
				{
					return (ulong)remind;
				}
				return 0;
			}
		}
		public int maxBpCount { get; private set; }
		public int luna { get; private set; }
        // クオーツはMeloData.User.quartzにて保持
		public int supportPoint { get; private set; }
		public int trainingLimit { get; private set; }
		public UserOptionInfo option { get; private set; }
        public UserQuartzInfo quartzInfo { get; private set; }

        /// <summary>
        /// Replaces the quartz record with a fresh object built from the response.
        /// </summary>
        public void UpdateQuartz(Dalnomex.Api.UserQuartzResponseDto dto)
        {
            quartzInfo = new UserQuartzInfo(dto);
        }
        #endregion

        #region --UserInfo.Areaプロパティ--
        /// <summary>
        /// Cache of areas created on demand by GetUserArea; no method here removes entries.
        /// </summary>
        private Dictionary<string, UserAreaInfo> _userAreas = new Dictionary<string, UserAreaInfo>();
        /// <summary>
        /// エリア情報の取得
        /// NOTE: カテゴリやイベントの全エリアを対象に生成するとメモリ食いだった
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public UserAreaInfo GetUserArea(string areaId)
        {
            UserAreaInfo area;
            // On a cache miss, an area is created and cached only when the master has that id.
            // Otherwise null is returned and nothing is cached, so a later lookup asks the master
            // again.
            if (!_userAreas.TryGetValue(areaId, out area))
            {
                if (DalnomexDataManager.GetMaster().GetAreaInfo(areaId) != null)
                {
                    area = new UserAreaInfo(areaId);
                    _userAreas[areaId] = area;
                }
            }
            return area;
        }

        /// <summary>
        /// エリア情報を補完する
        /// </summary>
        public void UpdateUserArea()
        {
            // Runs SetupDetail only on areas already created through GetUserArea; areas never
            // looked up are not touched.
            foreach (var area in _userAreas.Values)
            {
                area.SetupDetail ();
            }
        }
        #endregion

        #region --UserInfo.Questプロパティ--
        public void UpdateUserQuestInfo(Dalnomex.Api.UserQuestResponseDto quest)
        {
            // A null response clears the quest info instead of keeping the old one.
            if (quest != null)
            {
                _userQuestInfo = new UserQuestInfo(quest.quest);
            }
            else
            {
				_userQuestInfo = null; 
            }
        }
        public UserQuestInfo GetUserQuestInfo()
        {
            return _userQuestInfo;
        }
        #endregion

        #region --UserInfo.Stageプロパティ--
        private Dictionary<string, UserStageInfo> _userStages = new Dictionary<string, UserStageInfo>();

        public void SetUserStages(Dalnomex.Api.UserStageResponseDto dto)
        {
            // Clears first, so a null response or null stages leaves no stages at all; a repeated
            // stage_id makes Dictionary.Add throw.
            _userStages.Clear();
            if (dto == null || dto.stages == null)
            {
                return;
            }

            foreach (var stage in dto.stages)
            {
                _userStages.Add(stage.stage_id, new UserStageInfo(stage));
            }
        }
        public UserStageInfo GetUserStage(string stageId)
        {
            UserStageInfo stageInfo = null;
            // Same lazy scheme as areas: an id the master knows gets a fresh UserStageInfo built
            // from the id alone and cached, while an id unknown to the master returns null.
            if (!_userStages.TryGetValue(stageId, out stageInfo))
            {
                // 存在しない場合に、失敗する可能性を考慮して生成して返却する処理にして修正しました
                if (DalnomexDataManager.GetMaster().GetStageInfo(stageId) != null)
                {
                    stageInfo = new UserStageInfo(stageId);
                    _userStages[stageId] = stageInfo;
                }
            }
            return stageInfo;
        }
        #endregion

        #region --UserInfo.Card--

        private List<UserCardInfo> userCardList = new List<UserCardInfo> ();

        public void UpdateUserCards(Dalnomex.Api.UserCardCardsResponseData[] cards)
		{
            // Clears the existing list in place, so read-only views from GetUserCards see the new
            // contents; a null array leaves the list empty.
            userCardList.Clear ();

            if (cards == null)
                return;

            for (int i = 0; i < cards.Length; i++)
            {
                userCardList.Add (new UserCardInfo (cards [i]));
            }
        }

		public void RemoveUserCards(List<string> userCardIds)
		{
			if (userCardList == null) 
			{
				userCardList = new List<UserCardInfo>();
			}

			// FindAll builds a new list that replaces the field, so read-only views obtained
			// earlier keep wrapping the old list. userCardIds must be non-null.
			userCardList = userCardList.FindAll(dto => !userCardIds.Contains(dto.id));
		}

        public ReadOnlyCollection<UserCardInfo> GetUserCards()
        {
            // The wrapper follows the current list object until RemoveUserCards replaces it.
            return userCardList.AsReadOnly();
        }

		/// <summary>
		/// ユーザーカード情報を取得
		/// </summary>
		/// <returns>ユーザーカード情報</returns>
		/// <param name="userCardId">ユーザーカードID</param>
		public UserCardInfo GetUserCard(string userCardId)
		{
			UserCardInfo info = null;

			// Linear search by user card id; returns the first match, or null.
			foreach ( UserCardInfo dto in userCardList) {
				if (dto.id == userCardId) {
					info = dto;
					break;
				}
			}

			return info;
		}

		/// <summary>
		/// ユーザーカード数量を取得
		/// </summary>
		/// <returns>ユーザーカード数量</returns>
		public int GetUserCardsCount()
		{
			if (userCardList == null) 
			{
				return 0;
			}
			return userCardList.Count;
		}

        public void UpdateUserDecks(Dalnomex.Api.UserDeckDeckResponseData decks)
        {
            // Replaces the whole deck set on each call.
            userDeckList = new UserAllDecksInfo(decks);
        }

        public UserAllDecksInfo GetUserDecks()
        {
            return userDeckList;
        }
		public int cardLimit { get;private set; }
		public void UpdateCardLimit(int card_limit)
		{
			cardLimit = card_limit;
		}
		public bool isCardLimit
		{
			get
			{
				// True once the owned count reaches the limit; for example, 200 cards with a limit
				// of 200 reads true. Before any limit is received, cardLimit is 0, so this reads
				// true.
				return GetUserCardsCount () >= cardLimit;
			}
		}

		#endregion

		#region 所持ドレスの更新
		public List<string> userDressList { get; private set; }
		#endregion

        #region --UserInfo.Ability--
        private Dictionary<string, UserAbilityInfo> _userAbilityList = new Dictionary<string, UserAbilityInfo>();
        public void UpdateUserAbilities(Dalnomex.Api.UserAbilityAbilitiesResponseData[] abilities)
        {
            // Keyed by user_ability_id. Clearing first means a null array leaves no abilities, and
            // a duplicate id makes Add throw.
            _userAbilityList.Clear();
            if (abilities == null)
                return;

            for (int i = 0; i < abilities.Length; i++)
            {
                _userAbilityList.Add(abilities[i].user_ability_id, new UserAbilityInfo(abilities[i]));
            }
        }

        /// <summary>
        /// IDを指定し能力情報を取得。
        /// </summary>
        /// <param name="userAbilityId">User ability identifier.</param>
        public UserAbilityInfo GetUserAbility(string userAbilityId)
        {
            UserAbilityInfo result = null;
            // Returns null for an unknown id instead of throwing.
            _userAbilityList.TryGetValue(userAbilityId, out result);
            return result;
        }
        /// <summary>
        /// 所持している能力を取得。
        /// </summary>
        public List<UserAbilityInfo> GetUserAbilities()
        {
            // Returns a new list, so callers can modify it without touching the cache; the order
            // follows the dictionary's enumeration.
            var dicValues = new List<UserAbilityInfo>(_userAbilityList.Values);
            return dicValues;
        }
        #endregion

        #region --UserInfo.UserCharacter--
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="dto"></param>
        public void UpdateUserCharactersInfo(UserCharacterResponseDto dto)
        {
            // The container is created on the first update and reused afterwards, so later
            // responses go to the same UserCharactersInfo object.
            if (_userCharactersInfo == null)
            {
                _userCharactersInfo = new UserCharactersInfo();
            }

            _userCharactersInfo.UpdateCharacters(dto);
        }

        /// <summary>
        /// キャラ一覧を取得
        /// </summary>
        /// <returns></returns>
        public List<UserCharacterInfo> GetUserCharacters()
        {
            // Returns null, not an empty list, when no character data has been loaded.
            if(_userCharactersInfo == null) return null;

            return _userCharactersInfo.GetUserCharacters();
        }

        /// <summary>
        /// キャラIDからキャラを取得
        /// </summary>
        /// <param name="charaId"></param>
        /// <returns></returns>
        public UserCharacterInfo GetUserCharacter(string charaId)
        {
            if(_userCharactersInfo == null) return null;

            return _userCharactersInfo.GetUserCharacter(charaId);
        }

        /// <summary>
        /// 所持チェック
        /// </summary>
        /// <param name="charaId"></param>
        /// <returns></returns>
        public bool HasCharacter(string charaId)
        {
            // Expects UpdateUserCharactersInfo to have run first, because the container is
            // dereferenced directly.
            return _userCharactersInfo.HasCharacter(charaId);
        }
        #endregion

        #region --UserInfo.UserDress--
        public UserDressesInfo GetUserDressesInfo()
        {
            return _userDressesInfo;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="dto"></param>
        public void UpdateUserDressesInfo(Dalnomex.Api.UserDressResponseDto dto)
        {
            // Same lazy creation and reuse as the character container.
            if (_userDressesInfo == null)
            {
                _userDressesInfo = new UserDressesInfo();
            }

            _userDressesInfo.UpdateDresses(dto);
        }
        #endregion

        #region --UserInfo.Item--
        Dictionary<string, UserItemInfo> userItems = new Dictionary<string, UserItemInfo> ();

        /// <summary>
        /// ユーザー所持のアイテム情報を更新
        /// </summary>
        /// <param name="items"></param>
        public void UpdateUserItem(ItemListListResponseData[] items)
        {
            // Replaces the item table. items must be non-null and item ids unique, because Add
            // throws on a repeated key.
            userItems.Clear ();

            for (int i = 0; i < items.Length; i++)
            {
                userItems.Add (items [i].item_id, new UserItemInfo (items [i]));
            }
        }
        /// <summary>
        /// アイテム情報を取得
        /// </summary>
        /// <returns>The user item.</returns>
        /// <param name="itemId">Item identifier.</param>
        public UserItemInfo GetUserItem(string itemId)
        {
            // A missing id logs a warning through Unity and returns null.
            if (userItems.ContainsKey (itemId)) {
                return userItems [itemId];
            } else {
                //アイテムが見つからないとエラーをはくので、ログを残しておきます
                UnityEngine.Debug.LogWarning ( "User Item Not Found: " + itemId);
            }
            return null;
        }


        /// <summary>
        /// 所持しているアイテムを取得
        /// </summary>
        /// <returns>取得アイテム配列</returns>
        /// <param name="args">Arguments.</param>
        public List<UserItemInfo> GetUserItems(params ItemCategory[] args)
        {
            List<ItemCategory> filter = null;
            // With no filter arguments, params yields an empty array; that, like an explicit
            // null, returns every item.
            if (args != null && args.Length > 0)
            {
                filter = new List<ItemCategory>(args);
            }

            List<UserItemInfo> result = new List<UserItemInfo>();
            foreach (var info in userItems.Values)
            {
                // An item is kept when no filter is given or when its effect category is in the
                // filter.
                if (filter == null || filter.Contains(info.effect.category))
                {
                    result.Add(info);
                }
            }

            // Sorted ascending by each item's master sequence, so callers never see the
            // dictionary's order; for example, sequences 30, 10, 20 come back as 10, 20, 30.
            result.Sort((UserItemInfo l, UserItemInfo r) =>
            {
                return l.item.sequence - r.item.sequence;
            });

            return result;
        }

        #endregion

        #region --UserInfo.Album--
        public UserAlbumInfo GetUserAlbum()
        {
            return _userAlbum;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="dto"></param>
        public void UpdateUserAlbum(Dalnomex.Api.UserAlbumResponseDto dto)
        {
            // A null response clears the album rather than keeping the old one.
            if (dto != null)
            {
                _userAlbum = new UserAlbumInfo(dto);
            }
            else
            {
                _userAlbum = null;
            }
        }
        #endregion

        #region --UserInfo.Voice--
        public UserVoiceInfo GetUserVoice()
        {
            return _userVoice;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="dto"></param>
        public void UpdateUserVoice(Dalnomex.Api.UserVoiceResponseDto dto)
        {
            // A null response clears the voice info rather than keeping the old one.
            if (dto != null)
            {
                _userVoice = new UserVoiceInfo(dto);
            }
            else
            {
                _userVoice = null;
            }
        }
        #endregion

        #region --UserInfo.Charge Bonus--
        public UserChargeBonusInfo GetUserChargeBonus(string chargeBonusId)
        {
            // Returns null when charge bonuses were never loaded or the last response had none.
            if (_userChargeBonuses == null)
            {
                return null;
            }
            return Utility.GetSafe(_userChargeBonuses, chargeBonusId);
        }

        /// <summary>
        /// user情報
        /// </summary>
        /// <param name="dto"></param>
        public void UpdateUserChargeBonus(Dalnomex.Api.UserChargeBonusResponseDto dto)
        {
            // Builds a fresh dictionary keyed by charge_bonus_id on each valid response; a
            // repeated id makes Add throw.
            if (dto != null && dto.charge_bonuses != null)
            {
                _userChargeBonuses = new Dictionary<string, UserChargeBonusInfo>();
                for (int i = 0; i < dto.charge_bonuses.Length; i++)
                {
                    _userChargeBonuses.Add(dto.charge_bonuses[i].charge_bonus_id,
                        new UserChargeBonusInfo(dto.charge_bonuses[i]));
                }
            }
            else
            {
                _userChargeBonuses = null;
            }
        }
        #endregion

        #region --UserInfo.Follow--
        public int followLimit {
            // Derived on each read from the rank master for the current level, so it follows rank
            // changes without an update of its own.
            get { return DalnomexDataManager.GetMaster().GetRankMaster(level).maxFollorLimit; }
        }
        #endregion

        #region Tutorial
        /// <summary>
        /// Gets the tutorial info.
        /// </summary>
        /// <returns>The tutorial info.</returns>
        public UserTutorialInfo GetTutorialInfo(string tutorialId)
        {
            UserTutorialInfo tut;
            // Returns null for unknown ids, including "main" when that record was synthesized in
            // UpdateTutorial rather than received.
            _tutorialDic.TryGetValue(tutorialId, out tut);
            return tut;
        }

        /// <summary>
        /// 指定したチュートリアル情報を更新
        /// </summary>
        /// <param name="data">Data.</param>
        private void UpdateTutorial(Dalnomex.Api.UserBaseTutorialResponseData[] data)
        {
            // Rebuilt from scratch on each UpdateBase; data must be non-null and tutorial ids must
            // be unique.
            _tutorialDic = new Dictionary<string, UserTutorialInfo>();

            foreach (var item in data)
            {
                var prevInfo = new UserTutorialInfo(item);
                _tutorialDic.Add(prevInfo.tutorialId, prevInfo);
            }

            UserTutorialInfo mainInfo;
            // ユーザー作成直後はチュートリアル情報が空なので
            _tutorialDic.TryGetValue("main", out mainInfo);
            // A new user has no tutorial rows, so a default main record at step 0, not cleared, is
            // made. It is assigned to tutorial but not added to the dictionary.
            if (mainInfo == null)
            {
                var data1 = new Dalnomex.Api.UserBaseTutorialResponseData();
                data1.tutorial_id = "main";
                data1.step = 0;
                data1.is_cleared = false;
                mainInfo = new UserTutorialInfo(data1);
            }

            this.tutorial = mainInfo;
        }

        public UserTutorialInfo tutorial { get; private set; }

        /// <summary>
        /// チュートリアルが終了しているか確認
        /// </summary>
        /// <returns><c>true</c>, if tutorial info was gotten, <c>false</c> otherwise.</returns>
        public bool IsClearTutorial()
        {
            // False when no tutorial record exists.
            return tutorial == null ? false : tutorial.isCleared;
        }
        #endregion
        #region --VoiceDirector--

		public string GetSystemVoiceCharacter()
		{
			// 「お気に入り」で指定されているキャラ
			var favorite = DalnomexDataManager.GetFavoriteList();
			// The first favorite wins; the deck leader is used only when the favorite list is
			// missing or empty.
			if(favorite != null && favorite.list != null && favorite.list.Count != 0)
			{
				return DalnomexDataManager.GetFavoriteList().list[0].characterId;
			}

			// 編成編集で利用したキャラクター
			UserAllDecksInfo userDecks = DalnomexDataManager.GetUser().GetUserDecks();
			// Decks are read through DalnomexDataManager.GetUser() rather than this object's own
			// field; the result is null when no decks are loaded.
			if( userDecks == null )
			{
				return null;
			}
			return userDecks.GetFirstDeckLeaderId();	
		}
        #endregion

        #region --UserInfo.Access--
        public void UpdateAccess(Dalnomex.Api.UserAccessResponseDto dto)
        {
            // A null response clears the access info.
            if (dto != null)
            {
                _userAccessInfo = new UserAccessInfo(dto);
            }
            else
            {
                _userAccessInfo = null;
            }
        }

        public UserAccessInfo GetUserAccess()
        {
            return _userAccessInfo;
        }
        #endregion

        #region --UserInfo.KeyItem--
        public void UpdateKeyItemList(Dalnomex.Api.UserKeyItemResponseDto dto)
        {
            _userKeyItemInfo = new UserKeyItemListInfo(dto);
        }

        public UserKeyItemInfo GetUserKeyItem(string keyId)
        {
            // Requires UpdateKeyItemList to have run, because the list object is dereferenced
            // directly.
            return _userKeyItemInfo.GetUserKeyItem(keyId);
        }
        #endregion

        #region --UserInfo.VRKaraoke--
        public void UpdateVRKaraokeList(Dalnomex.Api.VrkaraokeGetResponseDto dto)
        {
            _userVRKaraokeInfo = new UserVRKaraokeListInfo(dto);
        }
        public bool IsNewVRKaraoke(string karaokeId)
        {
            // An empty id, or a karaoke list that was never loaded, reads as not new.
            if(string.IsNullOrEmpty(karaokeId) || _userVRKaraokeInfo == null)
            {
                return false;
            }

            // An id counts as new exactly when the loaded list has no record for it.
            return _userVRKaraokeInfo.GetUserVRKaraoke(karaokeId) == null;
        }
        #endregion
    }
    #endregion
}
