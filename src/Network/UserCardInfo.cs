/*
 * Builds a single client-side card model, UserCardInfo, from many server response shapes (own
 * cards, arena rivals, supporters, profile decks, tower and event score lists) and from a copy of
 * another instance. Every constructor funnels its fields through Initialize. Where the response
 * carries skill levels, it also builds a UserCardSkillLevelInfo through the matching
 * InitializeSkillLevels overload; responses without exp, lock state or creation time pass 0, false
 * and 0. The master card, owning user character and sort key are resolved lazily from the card id.
 * The level-cap and skill-cap checks combine the card's phase and level with the master card's
 * rarity and skill table.
 */
using Dalnomex.Api;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// ユーザーのカード情報のクライアントモデル
    /// </summary>
    public class UserCardInfo
    {
        /// <summary>
        /// The only constructor that sets isUserCard to true unconditionally. Other response types
        /// set it false, except the profile deck and copy constructors, which take it from their
        /// argument.
        /// </summary>
        public UserCardInfo(UserCardCardsResponseData dto)
        {
            // 共通
            Initialize(dto.user_card_id, dto.card_id, dto.level, dto.exp, dto.locked, dto.phase, dto.time.create);

            // カスタム
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = true;
        }

        /// <summary>
        /// Skill levels are not set here, so skillLevels stays null for cards built from arena end
        /// rival data. The same holds for the arena end sub-card constructor below.
        /// </summary>
        public UserCardInfo(ArenaEndRivalCardMainResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            isUserCard = false;

        }

        public UserCardInfo(ArenaEndRivalCardSubResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            isUserCard = false;
        }

        /// <summary>
        /// Supporter cards carry skill levels but no exp, lock state or creation time, so those are
        /// filled with 0, false and 0.
        /// </summary>
        public UserCardInfo(SupporterListSupportersCardMainResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);

            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;

        }

        public UserCardInfo(SupporterListSupportersCardSubResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);

            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }
        public UserCardInfo(QuestEndSupporterCardMainResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);

            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        /// <summary>
        /// isUserCard is taken from the caller instead of being fixed by the response type.
        /// </summary>
        public UserCardInfo(ProfileGetDeckResponseData dto, bool isUserCard)
        {
            // 共通
            Initialize(dto.user_card_id, dto.card_id, dto.level, dto.exp, dto.locked, dto.phase, dto.time.create);

            // カスタム
            InitializeSkillLevels(dto.skill_levels);
            this.isUserCard = isUserCard;
        }

        /// <summary>
        /// Although it is built from a full card response with exp, lock state and creation time,
        /// this constructor marks the card as not the player's own.
        /// </summary>
        public UserCardInfo(CardGetResponseDto dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, dto.exp, dto.locked, dto.phase, dto.time.create);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        //対戦相手のメインに登録してあるカード一覧
        public UserCardInfo(ArenaGetRivalsRivalsCardsMainResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, dto.exp, dto.locked, dto.phase, dto.time.create);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        //対戦相手のサポートで登録してあるカード一覧
        public UserCardInfo(ArenaGetRivalsRivalsCardsSubResponseData dto)
        {
            // Only the two ids are carried over. Level, exp and phase are 0 and skillLevels stays
            // null, so level-based lookups such as GetParameter and GetCurrentMaxLevel work with
            // level 0 and phase 0.
            Initialize(dto.user_card_id, dto.card_id, 0, 0, false, 0, 0);
            isUserCard = false;
        }

        //タワーランキングのカードリストからのカードデータ初期化用
        public UserCardInfo(TowerGetRankingListCardResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, dto.exp, dto.locked, dto.phase, dto.time.create);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        // タワー　クリアリストの自分リストから
        public UserCardInfo(TowerGetStageScoreTopListDeckCardsMainResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        // タワー　クリアリストの自分リストから
        public UserCardInfo(TowerGetStageScoreTopListDeckCardsSubResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }
        // タワー　最新リストの自分リストから
        public UserCardInfo(TowerGetStageScoreLatestListDeckCardsMainResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        // タワー　最新リストの自分リストから
        public UserCardInfo(TowerGetStageScoreLatestListDeckCardsSubResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        // 殲滅　クリアリストの自分リストから
        public UserCardInfo(EventGetStageScoreTopListDeckCardsMainResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        // 殲滅　クリアリストの自分リストから
        public UserCardInfo(EventGetStageScoreTopListDeckCardsSubResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }
        // 殲滅　最新リストの自分リストから
        public UserCardInfo(EventGetStageScoreLatestListDeckCardsMainResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        // 殲滅　最新リストの自分リストから
        public UserCardInfo(EventGetStageScoreLatestListDeckCardsSubResponseData dto)
        {
            Initialize(dto.user_card_id, dto.card_id, dto.level, 0, false, dto.phase, 0);
            InitializeSkillLevels(dto.skill_levels);
            isUserCard = false;
        }

        /// <summary>
        /// Copy constructor. Skill levels, if set, are rebuilt as a new object, and the sort key is copied
        /// from info.sortKey, which may be its override key. The copy keeps that key as its
        /// original, not as an override. The master card is looked up again lazily.
        /// </summary>
        public UserCardInfo(UserCardInfo info)
        {
            Initialize(info.id, info.cardId, info.level, info.exp, info.locked, info.phase, info.create);
            // A source with null skill levels leaves the copy's skillLevels null rather than
            // creating an empty set.
            if (info.skillLevels != null) { InitializeSkillLevels(info.skillLevels); }
            // Assigning through the sortKey setter stores the new key in _overrideSortKey, so the
            // copy returns it ahead of any key it would build for itself. Setting sortKey to null
            // later falls back to a key built from this instance.
            sortKey               = new CardSortKey(info.sortKey);
            isUserCard            = info.isUserCard;
        }

        // ユーザーカード表示データ　id
        public string id { get; private set; }

        //　マスターカード表示データ　マスターid カードには可変の物があまりに多いので、
        //　直リンクでマスター情報が呼べると楽かなと思い作成
        public string cardId { get; private set; }

        // カードレベル
        public int level { get; private set; }

        // カードの経験値(今必要かは不明)
        public int exp { get; private set; }

        // カードのロック状態
        public bool locked { get; private set; }

        // カードのフェーズ
        public int phase { get; private set; }

        // ユーザースキルレベル情報
        public UserCardSkillLevelInfo skillLevels { get; private set; }

        // 生成時刻(ms)
        public ulong create { get; private set; }


        /// <summary>
        /// マスター情報を作るとき、ほぼ確実にマスターデータを取得済みのため、取得したタイミングでコンテナを作成すると速い
        /// </summary>
        /// <value>マスターカード情報</value>
        private CardInfo _masterCard { get; set; }

        /// <summary>
        /// Looks the master card up by cardId only while the cache is null. A found card is reused
        /// for the life of the instance, and a null result is retried on the next access.
        /// </summary>
        public CardInfo masterCard
        {
            get
            {
                if (this._masterCard == null)
                {
                    this._masterCard = DalnomexDataManager.GetMaster().GetCardInfo(this.cardId);
                }

                return this._masterCard;
            }
        }

        /// <summary>
        /// ソート情報　1回表で出した値は必ず使うので
        /// 再計算避けるためにここで保持しとく
        /// </summary>
        /// <value>ソートキー</value>
        private CardSortKey _originSortKey { get; set; }

        /// <summary>
        /// 編成画面内でのみじゃ、性能順で表示において、潜在レベルが未解放のものは0扱いにしたかったので、
        /// オーバーライド用の変数を準備する
        /// </summary>
        private CardSortKey _overrideSortKey { get; set; }
        /// <summary>
        /// An override key, when set, is returned first. Otherwise the origin key is built from
        /// this card on first access and cached, and setting the property to null removes the
        /// override and brings the origin key back.
        /// </summary>
        public CardSortKey sortKey
        {
            get
            {
                if (_overrideSortKey != null)
                {
                    return _overrideSortKey;
                }
                else
                {
                    if (_originSortKey == null)
                    {
                        _originSortKey = new CardSortKey(this);
                    }

                    return _originSortKey;
                }
            }
            // Writes only the override slot; once built, the origin key is never replaced.
            set
            {
                _overrideSortKey = value;
            }
        }

        //ユーザーキャラクター　chara_idにひもづくユーザークラスキャラクター
        public UserCharacterInfo userCharacter
        {
            // Resolved again on every access rather than cached, using the master card's
            // characterId, so each call also goes through the masterCard lookup.
            get
            {
                return DalnomexDataManager.GetUser().GetUserCharacter(masterCard.characterId);
            }
        }

        //ユーザーのカードかどうか
        public bool isUserCard { get; private set; }

        /// <summary>
        /// The only writer of the core fields, whose setters are private. It runs only from
        /// constructors, so apart from the lazy caches and the sort-key override, a UserCardInfo
        /// does not change after construction.
        /// </summary>
        private void Initialize(string id, string cardId, int level, int exp, bool locked, int phase, ulong create)
        {
            this.id = id;
            this.cardId = cardId;
            this.level = level;
            this.exp = exp;
            this.locked = locked;
            this.phase = phase;
            this.create = create;
        }

        /// <summary>
        /// Each overload forwards its response type to the matching UserCardSkillLevelInfo
        /// constructor. The last overload builds a fresh object from another instance's three
        /// levels.
        /// </summary>
        private void InitializeSkillLevels(UserCardCardsSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }
        private void InitializeSkillLevels(QuestEndSupporterCardMainSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(ProfileGetDeckSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(SupporterListSupportersCardSubSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(SupporterListSupportersCardMainSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(CardGetSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(ArenaGetRivalsRivalsCardsMainSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(TowerGetRankingListCardSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(TowerGetStageScoreTopListDeckCardsMainSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }
        private void InitializeSkillLevels(TowerGetStageScoreTopListDeckCardsSubSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }
        private void InitializeSkillLevels(TowerGetStageScoreLatestListDeckCardsMainSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }
        private void InitializeSkillLevels(TowerGetStageScoreLatestListDeckCardsSubSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(EventGetStageScoreTopListDeckCardsMainSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }
        private void InitializeSkillLevels(EventGetStageScoreTopListDeckCardsSubSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }
        private void InitializeSkillLevels(EventGetStageScoreLatestListDeckCardsMainSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }
        private void InitializeSkillLevels(EventGetStageScoreLatestListDeckCardsSubSkillLevelsResponseData dto)
        {
            skillLevels = new UserCardSkillLevelInfo(dto);
        }

        private void InitializeSkillLevels(UserCardSkillLevelInfo info)
        {
            skillLevels = new UserCardSkillLevelInfo(info);
        }

        /// <summary>
        /// カード情報
        /// </summary>
        /// <return>カードのレベルに対するパラメータ</return>
        /// <param name="includeAbility">Is include ability.</param>
        public ParameterInfo GetParameter(bool includeAbility = false)
        {
            // Base stats for the current level come from the master card; without includeAbility
            // that object is returned unchanged.
            ParameterInfo cardParam = masterCard.GetParameter(level);
            if (!includeAbility) { return cardParam; }

            // With includeAbility, each of the seven stats is the card value plus the character's
            // ability total. For example, attack 120 plus an ability attack of 15 gives 135.
            ParameterInfo abilityParam = AbilityHelper.CalcAbilityTotalParameter(userCharacter);
            return new ParameterInfo(cardParam.health + abilityParam.health,
                                     cardParam.attack + abilityParam.attack,
                                     cardParam.defense + abilityParam.defense,
                                     cardParam.speed + abilityParam.speed,
                                     cardParam.criticalRate + abilityParam.criticalRate,
                                     cardParam.agility + abilityParam.agility,
                                     cardParam.accuracy + abilityParam.accuracy);
        }

        /// <summary>
        /// フェーズに応じた現在のカードレベルの上限値を返却する.
        /// </summary>
        /// <returns>フェーズに応じたカードレベルの上限値</returns>
        public int GetCurrentMaxLevel()
        {
            // The cap table is indexed first by master rarity and then by the card's phase, so a
            // card that reaches a new phase gets a new cap without any change in level.
            return GameDefine.MAX_CARD_LEVEL[masterCard.rarity][phase];
        }

        /// <summary>
        /// フェーズに応じたカードレベルの上限値に達しているかを返却する.
        /// </summary>
        public bool IsCurrentMaxLevel()
        {
            // Uses >=, so a level above the phase cap also counts as capped.
            return level >= GetCurrentMaxLevel();
        }

        /// <summary>
        /// カードのスキルレベルが上限値に達しているか
        /// </summary>
        public bool IsMaxSkillLevel()
        {
            // Without master skill data, the card is never reported as skill-maxed.
            var maxSkillLevel = masterCard.skills;
            if (maxSkillLevel == null) { return false; }

            var maxLevelList = maxSkillLevel.GetMaxSkillLevelList();
            var skillLevelList = skillLevels.GetList();
            // Index 0 of GetList is a constant 1, so starting at 1 lines skill1 to skill3 up with
            // the same positions of the max-level list.
            for (var i = 1; i < maxLevelList.Count; i++)
            {
                var level = Utility.GetSafe(skillLevelList, i);
                // A level of 0 is passed over, so only skills above level 0 can make the result
                // false. For example, max levels 5,5,5 with levels 5,0,5 return true, while 4,5,5
                // return false.
                if (level > 0 && level < maxLevelList[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// カードの生成が上限値に達しているか
        /// </summary>
        public bool IsAllMax()
        {
            // レベルがマックスかつスキルレベルもマックスならカード上限に達している
            return phase == (int)GameDefine.CardPhase.PHASE_3 &&
                level >= GameDefine.MAX_CARD_LEVEL[masterCard.rarity][(int)GameDefine.CardPhase.PHASE_3] &&
                IsMaxSkillLevel();
        }
    }

    /// <summary>
    /// Holds the three skill levels of one card. Each constructor takes the skill1 to skill3 fields
    /// of one response shape, or of another instance, and stores them through Initialize.
    /// </summary>
    public class UserCardSkillLevelInfo
    {
        public UserCardSkillLevelInfo(UserCardCardsSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }
        public UserCardSkillLevelInfo(QuestEndSupporterCardMainSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(ProfileGetDeckSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(SupporterListSupportersCardMainSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }
        public UserCardSkillLevelInfo(SupporterListSupportersCardSubSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(CardGetSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(ArenaGetRivalsRivalsCardsMainSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(TowerGetStageScoreTopListDeckCardsMainSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(TowerGetStageScoreLatestListDeckCardsMainSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(TowerGetStageScoreTopListDeckCardsSubSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(TowerGetStageScoreLatestListDeckCardsSubSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(EventGetStageScoreTopListDeckCardsMainSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(EventGetStageScoreLatestListDeckCardsMainSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

        public UserCardSkillLevelInfo(EventGetStageScoreTopListDeckCardsSubSkillLevelsResponseData dto)
        {
            Initialize(dto.skill1, dto.skill2, dto.skill3);
        }

		public UserCardSkillLevelInfo(EventGetStageScoreLatestListDeckCardsSubSkillLevelsResponseData dto)
		{
			Initialize(dto.skill1, dto.skill2, dto.skill3);
		}

		public UserCardSkillLevelInfo(TowerGetRankingListCardSkillLevelsResponseData dto)
		{
			Initialize(dto.skill1, dto.skill2, dto.skill3);
		}

		public UserCardSkillLevelInfo(UserCardSkillLevelInfo info)
		{
			Initialize(info.skill1, info.skill2, info.skill3);
		}

        /// <summary>
        /// スキル1
        /// </summary>
        public int skill1 { get; private set; }

        /// <summary>
        /// スキル2
        /// </summary>
        public int skill2 { get; private set; }

        /// <summary>
        /// スキル3
        /// </summary>
        public int skill3 { get; private set; }
        private void Initialize(int skill1, int skill2, int skill3)
        {
            this.skill1 = skill1;
            this.skill2 = skill2;
            this.skill3 = skill3;
        }

        /// <summary>
        /// スキルレベルのリスト
        /// </summary>
        public List<int> GetList()
        {
            // Returns a new four-element list with a constant 1 at index 0 and skill1 to skill3 at
            // indices 1 to 3, so callers can index by skill number. For example, levels 3,0,2 give
            // [1,3,0,2].
            List<int> result = new List<int>();
            result.Add(1);
            result.Add(this.skill1);
            result.Add(this.skill2);
            result.Add(this.skill3);

            return result;
        }
    }
}
