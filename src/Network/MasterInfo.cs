/*
 * Builds an in-memory lookup layer over the game's master data. The constructor takes one server
 * response DTO per master table and passes each one's data array to a matching Setup method. That
 * method clears its store and indexes the rows as Info wrapper objects in dictionaries or lists.
 * Public Get methods then answer queries by id or by filters such as type, sequence order, period,
 * platform and per-user conditions, which are checked at call time through
 * DalnomexConditionUtility, DalnomexDataManager and the wrappers' own checks. Several tables are
 * indexed two or three ways so either side of a relation can be looked up directly. Most Setup
 * methods use Dictionary.Add, so a repeated id in a master throws and stops construction.
 */
using Dalnomex.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// マスター情報。
    /// </summary>
    public class MasterInfo : IMasterInfo
    {
        /// <summary>
        /// Rank rows keyed by their rank number; GetRankExpTable, GetRankMaster and GetMaxRank all
        /// read only from this dictionary.
        /// </summary>
        private Dictionary<int, RankInfo> _masterRankList = new Dictionary<int, RankInfo>();
        /// <summary>
        /// Keyed by shop type; rows of type NONE or OTHER are dropped during setup, so each
        /// remaining type maps to exactly one shop entry.
        /// </summary>
        private Dictionary<GameEnum.ShopType, ShopItemInfo> _shopList = new Dictionary<GameEnum.ShopType, ShopItemInfo>();
        private Dictionary<string, GachaSeriesInfo> _gachaSeriesList = new Dictionary<string, GachaSeriesInfo>();
        private Dictionary<string, GachaSlotInfo> _gachaSlotList = new Dictionary<string, GachaSlotInfo>();
        private Dictionary<string, CardInfo> _cardList = new Dictionary<string, CardInfo>();
        /// <summary>
        /// Per-rarity experience thresholds in ascending order with level-0 rows removed; built by
        /// SetupCardExp and handed out as-is by GetCardExpTable.
        /// </summary>
        private Dictionary<int, List<int>> _cardExpList = new Dictionary<int, List<int>>();
        /// <summary>
        /// A list rather than a dictionary because a card's parameters are found by
        /// MasterParameterInfo.Match, tested in master row order by GetCardParameter.
        /// </summary>
        private List<MasterParameterInfo> _cardParameterList = new List<MasterParameterInfo>();
        private Dictionary<string, CardMaterialInfo> _cardMaterial = new Dictionary<string, CardMaterialInfo>();
        /// <summary>
        /// Keyed by the source card_id, not by cardEvolutionId, so GetCardEvolutionByCardId is a
        /// direct lookup while GetCardEvolution has to scan the values.
        /// </summary>
        private Dictionary<string, CardEvolutionInfo> _cardEvolution = new Dictionary<string, CardEvolutionInfo>();
        private Dictionary<string, AreaInfo> _areaList = new Dictionary<string, AreaInfo>();
        private Dictionary<string, StageInfo> _stageList = new Dictionary<string, StageInfo>();
        /// <summary>
        /// Intimacy experience thresholds in ascending order with level-0 rows removed;
        /// GetIntimacyExpTable returns this very list.
        /// </summary>
        private List<int> _characterIntimacyList = new List<int>();
        private Dictionary<string, CharacterInfo> _characterList = new Dictionary<string, CharacterInfo>();
        private Dictionary<string, CharaStoryInfo> _charaStoryList = new Dictionary<string, CharaStoryInfo>();
        /// <summary>
        /// Holds the same CardStoryInfo objects as _cardStoryCardList, indexed by story id instead
        /// of by card id.
        /// </summary>
        private Dictionary<string, CardStoryInfo> _cardStoryIdList = new Dictionary<string, CardStoryInfo>();
        /// <summary>
        /// Indexed by card id, so each card can have at most one story; a second story for the same
        /// card makes setup throw.
        /// </summary>
        private Dictionary<string, CardStoryInfo> _cardStoryCardList = new Dictionary<string, CardStoryInfo>();
        /// <summary>
        /// Raw ability parameter rows keyed by an "effect_type_rarity_base_value" string; when keys
        /// repeat, the first row in master order is kept.
        /// </summary>
        private Dictionary<string, AbilityParameterMasterResponseData> _abilityParameterList = new Dictionary<string, AbilityParameterMasterResponseData>();
        /// <summary>
        /// Raw ability setting rows keyed by a "rarity_level" string; GetAbilityEnhanceTryCount
        /// rebuilds the key from the enum name and the level.
        /// </summary>
        private Dictionary<string, AbilitySettingMasterResponseData> _abilityEnhanceList = new Dictionary<string, AbilitySettingMasterResponseData>();
        private Dictionary<string, DressInfo> _dressList = new Dictionary<string, DressInfo>();
        /// <summary>
        /// Dresses grouped by resource id in master order; the first entry of each group is the
        /// answer when no character is given.
        /// </summary>
        private Dictionary<string, List<DressInfo>> _dressResourceList = new Dictionary<string, List<DressInfo>>();
        private Dictionary<string, SkillInfo> _skillList = new Dictionary<string, SkillInfo>();
        private Dictionary<string, SkillEffectInfo> _skillEffectList = new Dictionary<string, SkillEffectInfo>();
        private Dictionary<string, VoiceInfo> _voiceList = new Dictionary<string, VoiceInfo>();
        /// <summary>
        /// Voices grouped by characterId in master order; GetVoiceInfo(characterId, situation)
        /// returns the first entry in the group that has the situation.
        /// </summary>
        private Dictionary<string, List<VoiceInfo>> _charaVoiceList = new Dictionary<string, List<VoiceInfo>>();
        private List<TickerInfo> _tickerList = new List<TickerInfo>();
        private Dictionary<string, ExchangeInfo> _exchangeList = new Dictionary<string, ExchangeInfo>();
        private Dictionary<string, ExchangeMaterialInfo> _exchangeMaterialList = new Dictionary<string, ExchangeMaterialInfo>();
        private Dictionary<string, GradeInfo> _gradeList = new Dictionary<string, GradeInfo>();
        private Dictionary<string, ItemInfo> _itemList = new Dictionary<string, ItemInfo>();
        private Dictionary<string, InherenceInfo> _inherenceList = new Dictionary<string, InherenceInfo>();
        private Dictionary<string, MissionInfo> _missionIdList = new Dictionary<string, MissionInfo>();
        /// <summary>
        /// Category lists hold the same MissionInfo objects as _missionIdList; a list is created
        /// the first time its category appears during setup.
        /// </summary>
        private Dictionary<GameEnum.MissionCategory, List<MissionInfo>> _missionCategoryList = new Dictionary<GameEnum.MissionCategory, List<MissionInfo>>();
        private Dictionary<string, MissionEventInfo> _missionEventList = new Dictionary<string, MissionEventInfo>();
        private Dictionary<string, CampaignInfo> _campaignIdList = new Dictionary<string, CampaignInfo>();
        /// <summary>
        /// SetTips puts an empty list under every TipType value before adding tips, so after setup
        /// each enum key is present even when it has no tips.
        /// </summary>
        private Dictionary<GameEnum.TipType, List<TipInfo>> _tipList = new Dictionary<GameEnum.TipType, List<TipInfo>>();
        /// <summary>
        /// Null until SetupIntimacyReward runs; the constructor always calls it, and the three
        /// intimacy getters forward to this object.
        /// </summary>
        private IntimacyRewardListInfo _intimacyRewardList = null;
        /// <summary>
        /// Publicly settable backing value for eventChapter; nothing in this class assigns it, so
        /// it stays null until a caller sets it.
        /// </summary>
        public EventChapterInfo _eventChapter { get; set; }
        /// <summary>
        /// Read-only view of _eventChapter through its interface type; it returns whatever a caller
        /// last stored, or null.
        /// </summary>
        public IEventChapterInfo eventChapter { get { return this._eventChapter; } }

        /// <summary>
        /// Each DTO's data array is handed to exactly one Setup method. The Setup methods in this
        /// class read and write only their own fields, so their order here does not change the
        /// result. A repeated key in a dictionary-backed master makes Dictionary.Add throw and
        /// aborts construction.
        /// </summary>
        public MasterInfo(
            AreaMasterResponseDto area,
            CharacterMasterResponseDto character,
            CardMasterResponseDto card,
            CardExpMasterResponseDto cardExp,
            CardParameterMasterResponseDto cardParam,
            CardMaterialMasterResponseDto cardMaterial,
            CharacterStoryMasterResponseDto charaStory,
            CardStoryMasterResponseDto cardStory,
            CardEvolutionMasterResponseDto cardEvolution,
            CampaignMasterResponseDto campaign,
            DressMasterResponseDto dress,
            MissionMasterResponseDto mission,
            MissionEventMasterResponseDto missionEvent,
            SkillMasterResponseDto skill,
            SkillEffectMasterResponseDto skillEffect,
            StageMasterResponseDto stage,
            ShopItemMasterResponseDto shopItem,
            TickerMasterResponseDto ticker,
            TipMasterResponseDto tip,
            ExchangeMasterResponseDto exchange,
            ExchangeMaterialMasterResponseDto exchangeMaterial,
            GradeMasterResponseDto gradeDto,
            ItemMasterResponseDto item,
            GachaSeriesMasterResponseDto gachaSeries,
            GachaMasterResponseDto gacha,
            AbilityParameterMasterResponseDto abilityParameter,
            AbilitySettingMasterResponseDto abilityEnhance,
            MypageIdleMotionMasterResponseDto mypageIdleMotion,
            MypageReactionMotionMasterResponseDto mypageReactionMotion,
            MypageIdleVoiceMasterResponseDto mypageIdleVoice,
            MypageBackgroundMasterResponseDto mypageBackground,
            MypageSubCharacterMotionMasterResponseDto mypageSubCharacterMotion,
            ChargeBonusMasterResponseDto chargeBonus,
            VoiceMasterResponseDto voice,
            IntimacyRewardsMasterResponseDto intimacyRewards,
            InherenceMasterResponseDto inherence,
            IntimacyExpMasterResponseDto intimacyExp,
            RankMasterResponseDto rank,
            TowerMasterResponseDto tower,
            EcMasterResponseDto ec,
            EcMissionMasterResponseDto ecMission,
            EcStageMasterResponseDto ecStage,
            EcStoryMasterResponseDto ecStory,
            MypageLoginMotionMasterResponseDto mypageLoginMotion,
            TrainingMotionMasterResponseDto trainingMotion,
            KeyItemMasterResponseDto keyItem,
            VrKaraokeMasterResponseDto vrKaraoke)
        {
            SetupShop(shopItem.data);

            SetupArea(area.data);
            SetupStage(stage.data);
            SetupCharacter(character.data);
            SetupCard(card.data);
            SetupCardExp(cardExp.data);
            SetupCardParameter(cardParam.data);
            SetupCardMaterial(cardMaterial.data);
            SetupCardEvolution(cardEvolution.data);
            SetupCampaign(campaign.data);

            //CharacterStoreys
            SetupCharaStory(charaStory.data);
            SetupCardStory(cardStory.data);

            SetupMission(mission.data);
            SetupMissionEvent(missionEvent.data);

            // Unlike the other Setup calls, SetTips creates an empty list for every TipType value,
            // even when the tip array is null.
            SetTips(tip.data);

            SetupDress(dress.data);
            SetUpSkill(skill.data);
            SetUpSkillEffect(skillEffect.data);

            SetupTicker(ticker.data);

            SetupExchange(exchange.data);
            SetupExchangeMaterial(exchangeMaterial.data);

            SetupGrade(gradeDto.data);
            SetupItem(item.data);

            SetupGachaSeries(gachaSeries.data);
            SetupGachaSlot(gacha.data);

            SetupAbilityParameter(abilityParameter.data);
            SetupAbilityEnhanceTryCount(abilityEnhance.data);

            SetupMypageIdleMotion(mypageIdleMotion.data);
            SetupMypageReactionMotion(mypageReactionMotion.data);
            SetupMypageIdleVoice(mypageIdleVoice.data);
            SetupMypageBackground(mypageBackground.data);
            SetupMypageSubCharacterMotion(mypageSubCharacterMotion.data);
            SetupChargeBonus(chargeBonus.data);

            SetupVoice(voice.data);
            SetupIntimacyReward(intimacyRewards.data);
            SetupIntimacyExp(intimacyExp.data);
            SetupInherence(inherence.data);
            SetupRank(rank.data);

            SetupTower(tower.data);
            SetupEndContent(ec.data);
            SetupEndContentMission(ecMission.data);
            SetupEndContentStage(ecStage.data);
            SetupEndContentStory(ecStory.data);

            SetupMypageLoginMotion(mypageLoginMotion.data);

            SetupTrainingMotion(trainingMotion.data);

            SetupKeyItem(keyItem.data);

            SetupVRKaraoke(vrKaraoke.data);
        }

        /// <summary>
        /// ランクのセットアップ処理
        /// </summary>
        private void SetupRank(RankMasterResponseData[] rankData)
        {
            // Clearing first makes a repeated setup replace the table rather than merge into it;
            // with a null array the rank table ends up empty.
            this._masterRankList.Clear();

            if (rankData == null)
            {
                return;
            }

            foreach (RankMasterResponseData data in rankData)
            {
                // Dictionary.Add throws ArgumentException on a repeated rank number, so every rank
                // must appear once in the master.
                this._masterRankList.Add(data.rank, new RankInfo(data));
            }
        }

        /// <summary>
        /// 現状の必要な経験値を取得する
        /// </summary>
        public List<int> GetRankExpTable()
        {
            // Only the experience values are collected, then sorted, so index i is the i-th
            // smallest threshold. It matches rank order only when thresholds rise with rank: ranks
            // 1, 2, 3 with exp 0, 100, 250 give [0, 100, 250].
            List<int> table = new List<int>();

            foreach (RankInfo info in this._masterRankList.Values)
            {
                table.Add(info.exp);
            }

            // 昇順ソートする
            table.Sort();

            return table;
        }

        /// <summary>
        /// ランクの情報の取得
        /// </summary>
        public RankInfo GetRankMaster(int rank)
        {
            // TryGetValue leaves info null for an unknown rank, which is what the caller gets
            // back; no warning is logged.
            RankInfo info = null;
            this._masterRankList.TryGetValue(rank, out info);
            return info;
        }

        /// <summary>
        /// 現状の最大ランクの情報を取得
        /// </summary>
        public int GetMaxRank()
        {
            // The maximum is taken over keys, starting from 0, so an empty rank master yields 0
            // and keys {1, 5, 3} yield 5.
            int rank = 0;

            foreach (KeyValuePair<int, RankInfo> info in this._masterRankList)
            {
                if (info.Key > rank)
                    rank = info.Key;
            }

            return rank;
        }

        /// <summary>
        /// タイプからShopItemInfo取得。
        /// </summary>
        public ShopItemInfo GetShopInfo(GameEnum.ShopType type)
        {
            ShopItemInfo info;
            // A type with no row, including NONE and OTHER, which setup never stores, returns
            // null.
            _shopList.TryGetValue(type, out info);
            return info;
        }

        private void SetupShop(ShopItemMasterResponseData[] shops)
        {
            _shopList.Clear();

            if (shops == null)
            {
                return;
            }

            foreach (ShopItemMasterResponseData shop in shops)
            {
                ShopItemInfo info = new ShopItemInfo(shop);
                // NONE and OTHER rows are skipped before insertion, so they never collide; any
                // other type appearing twice makes Add throw.
                if (info.type == GameEnum.ShopType.NONE
                    || info.type == GameEnum.ShopType.OTHER)
                {
                    continue;
                }
                _shopList.Add(info.type, info);
            }
        }

        public GachaSeriesInfo GetGachaSeriesInfo(string gachaSeriesId)
        {
            GachaSeriesInfo info;
            // A miss logs an error as well as returning null; unlike several other getters here,
            // this is an error, not a warning.
            if (!_gachaSeriesList.TryGetValue(gachaSeriesId, out info))
            {
                Debug.LogError("Error: gachaSerires[" + gachaSeriesId + "] not found.");
                return null;
            }

            return info;
        }

        public GachaSlotInfo GetGachaSlotInfo(string gachaId)
        {
            GachaSlotInfo info;
            if (!_gachaSlotList.TryGetValue(gachaId, out info))
            {
                Debug.LogError("Error: gachaSlot[" + gachaId + "] not found.");
                return null;
            }

            return info;
        }

        /// <summary>
        /// MasterDataにきちんとキーが存在するかどうかを確認する
        /// </summary>
        public bool CheckGachaSeriesKeys(List<string> keyList)
        {
            // Stops at the first key absent from the gacha series master and returns false; an
            // empty keyList passes and returns true.
            foreach (string key in keyList)
            {
                if (!this._gachaSeriesList.ContainsKey(key))
                {
                    return false;
                }
            }

            return true;
        }

        private void SetupGachaSeries(GachaSeriesMasterResponseData[] gachaSeries)
        {
            _gachaSeriesList.Clear();

            if (gachaSeries == null)
            {
                return;
            }

            foreach (GachaSeriesMasterResponseData gachaSeri in gachaSeries)
            {
                GachaSeriesInfo info = new GachaSeriesInfo(gachaSeri);

                // Keyed by the wrapper's gachaSeriesId, which GetGachaSeriesInfo and
                // CheckGachaSeriesKeys both look up.
                _gachaSeriesList.Add(info.gachaSeriesId, info);
            }
        }

        private void SetupGachaSlot(GachaMasterResponseData[] gachas)
        {
            _gachaSlotList.Clear();

            if (gachas == null)
            {
                return;
            }

            foreach (GachaMasterResponseData gachaSlot in gachas)
            {
                GachaSlotInfo info = new GachaSlotInfo(gachaSlot);

                // Keyed by the wrapper's gachaId; a repeated id throws.
                _gachaSlotList.Add(info.gachaId, info);
            }
        }

        public CardInfo GetCardInfo(string id)
        {
            // Returns null on a miss without logging, so callers must check the result themselves.
            CardInfo info = null;
            this._cardList.TryGetValue(id, out info);
            return info;
        }
        public List<int> GetCardExpTable(int rarity)
        {
            // Returns the stored list itself, not a copy, so changes made by a caller alter the
            // master table; an unknown rarity gives null.
            List<int> table = null;
            this._cardExpList.TryGetValue(rarity, out table);
            return table;
        }

        private void SetupCardExp(CardExpMasterResponseData[] data)
        {
            this._cardExpList.Clear();

            if (data == null)
            {
                return;
            }

            foreach (CardExpMasterResponseData expTableInfo in data)
            {
                // One table per rarity row. For example, levels (0, 0), (2, 30), (1, 10) give [10,
                // 30]: level 0 is dropped and sorting restores ascending order whatever the row
                // order.
                List<int> tempTable = new List<int>();

                // ソートされていることを想定してない
                foreach (CardExpLevelsResponseData info in expTableInfo.levels)
                {
                    // Level 0 is excluded so the table begins with the first real threshold.
                    if (info.level == 0)
                    {
                        continue;
                    }
                    tempTable.Add(info.exp);
                }

                // 昇順ソートする
                tempTable.Sort();

                // Each rarity may have only one row; a second one makes Add throw.
                this._cardExpList.Add(expTableInfo.rarity, tempTable);
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<CardInfo> cards
        {
            get
            {
                // Builds a fresh list on every access, in dictionary enumeration order, and wraps
                // it read-only; the CardInfo objects inside are the shared master instances.
                List<CardInfo> list = new List<CardInfo>(_cardList.Count);

                foreach (KeyValuePair<string, CardInfo> cardPair in _cardList)
                {
                    list.Add(cardPair.Value);
                }
                return list.AsReadOnly();
            }
        }

        private void SetupCard(CardMasterResponseData[] cards)
        {
            _cardList.Clear();

            if (cards == null)
            {
                return;
            }

            foreach (CardMasterResponseData card in cards)
            {
                // Keyed by the raw card_id; GetCardInfo and GetCardStoryInfo(CardInfo) both depend
                // on this id.
                _cardList.Add(card.card_id, new CardInfo(card));
            }
        }


        private void SetupCardParameter(CardParameterMasterResponseData[] cardParams)
        {
            _cardParameterList.Clear();

            if (cardParams == null)
            {
                return;
            }

            foreach (CardParameterMasterResponseData param in cardParams)
            {
                // Kept in master order, which is the order GetCardParameter tests them in.
                _cardParameterList.Add(new MasterParameterInfo(param));
            }
        }
        public MasterParameterInfo GetCardParameter(CardInfo card)
        {
            // Linear scan where the first row whose Match accepts the card wins, so when several
            // rows match, the earlier master row takes precedence.
            foreach (MasterParameterInfo param in _cardParameterList)
            {
                if (param.Match(card))
                {
                    return param;
                }
            }

            // Reached only when no row matches; the error names the card and the caller gets null.
            Debug.LogError("Not Found Parameter:" + card.cardId);

            return null;
        }

        private void SetupCardMaterial(CardMaterialMasterResponseData[] cardMats)
        {
            _cardMaterial.Clear();

            if (cardMats == null)
            {
                return;
            }

            foreach (CardMaterialMasterResponseData mat in cardMats)
            {
                _cardMaterial.Add(mat.card_material_id, new CardMaterialInfo(mat));
            }
        }

        public CardMaterialInfo GetCardMaterial(string cardMaterialId)
        {
            // A null or empty id returns null silently; only a non-empty id with no material logs
            // an error.
            if (string.IsNullOrEmpty(cardMaterialId))
            {
                return null;
            }

            if (_cardMaterial.ContainsKey(cardMaterialId))
            {
                return _cardMaterial[cardMaterialId];
            }

            Debug.LogError("Card Material Not Found : " + cardMaterialId);
            return null;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<CardMaterialInfo> GetCardMaterials()
        {
            // Snapshot of all materials in dictionary enumeration order, wrapped read-only.
            List<CardMaterialInfo> list = new List<CardMaterialInfo>();

            foreach (CardMaterialInfo info in _cardMaterial.Values)
            {
                list.Add(info);
            }

            return list.AsReadOnly();
        }

        private void SetupCardEvolution(CardEvolutionMasterResponseData[] cardEvos)
        {
            _cardEvolution.Clear();

            if (cardEvos == null)
            {
                return;
            }

            foreach (CardEvolutionMasterResponseData evo in cardEvos)
            {
                // Keyed by source card id, so each card may have one evolution row; a second one
                // makes Add throw.
                _cardEvolution.Add(evo.card_id, new CardEvolutionInfo(evo));
            }
        }

        public CardEvolutionInfo GetCardEvolution(string cardEvolutionId)
        {
            // The dictionary key is the card id, so a search by cardEvolutionId has to scan every
            // row; the first match is returned, or null if none.
            foreach (CardEvolutionInfo info in _cardEvolution.Values)
            {
                if (info.cardEvolutionId == cardEvolutionId)
                {
                    return info;
                }
            }

            return null;
        }

        public CardEvolutionInfo GetCardEvolutionByCardId(string cardId)
        {
            // Direct lookup by source card id; a card with no evolution row gives null.
            CardEvolutionInfo info = null;
            _cardEvolution.TryGetValue(cardId, out info);
            return info;
        }

        public List<string> GetRelationalCardEvolution(string cardId)
        {
            // The HashSet keeps each card id once, even when it appears in several matching rows.
            HashSet<string> hashSet = new HashSet<string>();

            // A null or empty id returns an empty list, never null.
            if (string.IsNullOrEmpty(cardId))
            {
                return new List<string>();
            }

            // Both ends of every row that has cardId as source or target are collected, which
            // reaches one step in each direction. With rows A→B and B→C, asking for B yields {A,
            // B, C} and asking for A yields {A, B}. The order comes from the HashSet and is not
            // defined.
            foreach (CardEvolutionInfo info in _cardEvolution.Values)
            {
                if (cardId.Equals(info.cardId) || cardId.Equals(info.nextCardId))
                {
                    // A row with an empty nextCardId still contributes its own cardId.
                    if (!string.IsNullOrEmpty(info.nextCardId))
                    {
                        hashSet.Add(info.nextCardId);
                    }

                    hashSet.Add(info.cardId);
                }
            }

            return new List<string>(hashSet);
        }

        public bool IsEvolutionCard(string cardId)
        {
            // True when any row names cardId as its next card, meaning the card is the result of
            // an evolution; a card that only evolves into another returns false.
            foreach (CardEvolutionInfo info in _cardEvolution.Values)
            {
                if (cardId.Equals(info.nextCardId))
                {
                    return true;
                }
            }

            return false;
        }

        private void SetupArea(AreaMasterResponseData[] areas)
        {
            _areaList.Clear();

            if (areas == null)
            {
                return;
            }

            foreach (AreaMasterResponseData area in areas)
            {
                // Keyed by area_id; GetAreaInfo, GetStages and the GetAreas overloads read from
                // here.
                _areaList.Add(area.area_id, new AreaInfo(area));
            }
        }

        private void SetupStage(StageMasterResponseData[] stages)
        {
            _stageList.Clear();

            if (stages == null)
            {
                return;
            }

            foreach (StageMasterResponseData stage in stages)
            {
                // Keyed by stage_id; areas refer to stages by these ids per difficulty.
                _stageList.Add(stage.stage_id, new StageInfo(stage));
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<AreaInfo> GetAreas()
        {
            // All areas, ordered ascending by sequence.
            List<AreaInfo> list = new List<AreaInfo>(_areaList.Count);

            foreach (KeyValuePair<string, AreaInfo> areaPair in _areaList)
            {
                list.Add(areaPair.Value);
            }
            // The comparison subtracts sequences, so lower sequence comes first.
            list.Sort((AreaInfo x, AreaInfo y) => { return x.sequence - y.sequence; });
            return list.AsReadOnly();
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<AreaInfo> GetAreas(params GameEnum.AreaType[] types)
        {
            List<AreaInfo> list = new List<AreaInfo>();
            // Keeps areas whose type is one of types, sorted by sequence; calling with no types
            // yields an empty list.
            List<GameEnum.AreaType> targetList = new List<GameEnum.AreaType>(types);

            foreach (KeyValuePair<string, AreaInfo> areaPair in _areaList)
            {
                if (targetList.Contains(areaPair.Value.type))
                {
                    list.Add(areaPair.Value);
                }
            }
            list.Sort((AreaInfo x, AreaInfo y) => { return x.sequence - y.sequence; });
            return list.AsReadOnly();
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<AreaInfo> GetAreas(GameEnum.AreaType type, GameEnum.AreaEventDisplayType? displayType)
        {
            // Keeps areas of the single given type after type-specific filters and the
            // challengeable and showable checks, then sorts them by sequence.
            List<AreaInfo> list = new List<AreaInfo>();

            foreach (KeyValuePair<string, AreaInfo> areaPair in _areaList)
            {
                if (type == areaPair.Value.type)
                {
                    // For EVENT areas, a null displayType excludes every event area; otherwise
                    // only areas whose eventOption.displayType equals it are kept.
                    if (type == GameEnum.AreaType.EVENT)
                    {
                        if (displayType != areaPair.Value.eventOption.displayType || displayType == null)
                        {
                            continue;
                        }
                    }
                    // For TOWER areas, only the area of the first tower currently in the
                    // CHALLENGING period is kept, and with no such tower every tower area is
                    // dropped. "First" follows the tower dictionary's enumeration order.
                    if (type == GameEnum.AreaType.TOWER)
                    {
                        List<TowerInfo> towers = GetTowersInPeriod(GameEnum.TowerPeriodType.CHALLENGING);
                        if (towers != null && towers.Count > 0)
                        {
                            if (areaPair.Value.areaId != towers[0].areaId)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    // Every area that survives must also pass IsChallengeable and IsShowable, both
                    // evaluated at call time.
                    if (!areaPair.Value.IsChallengeable() || !areaPair.Value.IsShowable())
                    {
                        continue;
                    }
                    list.Add(areaPair.Value);
                }
            }
            list.Sort((AreaInfo x, AreaInfo y) => { return x.sequence - y.sequence; });
            return list.AsReadOnly();
        }

        public AreaInfo GetAreaInfo(string id)
        {
            AreaInfo info;
            // A miss logs a warning and returns null, since info keeps its default.
            if (!_areaList.TryGetValue(id, out info))
            {
                Debug.LogWarning("Area " + id + " Not Found.");
            }
            return info;
        }

        public StageInfo GetStageInfo(string id)
        {
            StageInfo info;
            // A miss logs a warning and returns null.
            if (!_stageList.TryGetValue(id, out info))
            {
                Debug.LogWarning("Stage " + id + " Not Found.");
            }
            return info;
        }

        public List<StageInfo> GetStages(string areaId, GameEnum.Difficulty difficulty)
        {
            List<StageInfo> list = new List<StageInfo>();

            // An unknown area returns an empty list, after GetAreaInfo has logged its warning.
            AreaInfo areaInfo = GetAreaInfo(areaId);

            if (areaInfo == null)
            {
                return list;
            }

            List<string> stageIds = null;
            // The area holds stage ids per difficulty; a difficulty absent from the area returns
            // an empty list.
            if (areaInfo.stageIds.TryGetValue(difficulty, out stageIds))
            {
                foreach (string sid in stageIds)
                {
                    // Each id is resolved through GetStageInfo, which warns for any id missing
                    // from the stage master.
                    list.Add(GetStageInfo(sid));
                }

                // The result follows stage sequence, not the order the ids are listed in the area.
                list.Sort((StageInfo x, StageInfo y) => { return x.sequence - y.sequence; });
            }

            return list;
        }

        /// <summary>
        /// キャラクターの生い立ち親密度マスターをセットアップする
        /// </summary>
        private void SetupIntimacyExp(IntimacyExpMasterResponseData[] data)
        {
            // Clearing first makes re-setup replace the table; a null array leaves it empty.
            this._characterIntimacyList.Clear();

            if (data == null)
            {
                return;
            }

            foreach (IntimacyExpMasterResponseData data2 in data)
            {
                // Level 0 is skipped, so for example levels (0, 0), (1, 50), (2, 120) produce [50,
                // 120].
                if (data2.level == 0)
                {
                    continue;
                }
                this._characterIntimacyList.Add(data2.exp);
            }

            // Sorting makes the table ascending whatever order the master rows arrive in.
            this._characterIntimacyList.Sort();
        }

        /// <summary>
        /// キャラクターの生い立ち親密度を取得する
        /// </summary>
        public List<int> GetIntimacyExpTable()
        {
            // Returns the stored list itself, not a copy, so a caller that modifies it changes the
            // master table.
            return this._characterIntimacyList;
        }

        /// <summary>
        /// キャラクター設定
        /// </summary>
        public void SetupCharacter(CharacterMasterResponseData[] characters)
        {
            this._characterList.Clear();

            if (characters == null)
            {
                return;
            }

            foreach (CharacterMasterResponseData charaMaster in characters)
            {
                CharacterInfo characterInfo = new CharacterInfo(charaMaster);
                // Keyed by the wrapper's characterId; a repeated character makes Add throw.
                this._characterList.Add(characterInfo.characterId, characterInfo);
            }
        }

        /// <summary>
        /// キャラクター情報取得。
        /// </summary>
        public CharacterInfo GetCharacterInfo(string id)
        {
            CharacterInfo characterInfo = null;
            // Returns null on a miss without logging.
            this._characterList.TryGetValue(id, out characterInfo);
            return characterInfo;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<CharacterInfo> characterList
        {
            get
            {
                // Fresh list on every access, sorted ascending by character sequence and wrapped
                // read-only.
                List<CharacterInfo> list = new List<CharacterInfo>(this._characterList.Count);
                foreach (KeyValuePair<string, CharacterInfo> kvp in this._characterList)
                {
                    list.Add(kvp.Value);
                }

                list.Sort((CharacterInfo a, CharacterInfo b) => { return a.sequence - b.sequence; });
                return list.AsReadOnly();
            }
        }

        private void SetupCharaStory(CharacterStoryMasterResponseData[] stories)
        {
            _charaStoryList.Clear();

            if (stories != null)
            {
                foreach (CharacterStoryMasterResponseData story in stories)
                {
                    // Keyed by character_story_id; a null array leaves the table empty.
                    _charaStoryList.Add(story.character_story_id, new CharaStoryInfo(story));
                }
            }
        }

        public CharaStoryInfo GetCharaStoryInfo(string storyId)
        {
            CharaStoryInfo info;
            // A miss logs an error and returns null.
            if (!_charaStoryList.TryGetValue(storyId, out info))
            {
                Debug.LogError("Error: story[" + storyId + "] not found.");
                return null;
            }

            return info;
        }


        private void SetupCardStory(CardStoryMasterResponseData[] stories)
        {
            _cardStoryIdList.Clear();
            _cardStoryCardList.Clear();

            if (stories != null)
            {
                foreach (CardStoryMasterResponseData story in stories)
                {
                    // The same instance goes into both indexes. A card_id repeated across two
                    // stories throws on the second Add even when the story ids differ.
                    CardStoryInfo info = new CardStoryInfo(story);
                    _cardStoryIdList.Add(story.card_story_id, info);
                    _cardStoryCardList.Add(story.card_id, info);
                }
            }
        }

        public CardStoryInfo GetCardStoryInfo(string storyId)
        {
            CardStoryInfo info;
            if (!_cardStoryIdList.TryGetValue(storyId, out info))
            {
                Debug.LogError("Error: story[" + storyId + "] not found.");
                return null;
            }

            return info;
        }

        public CardStoryInfo GetCardStoryInfo(CardInfo cardInfo)
        {
            CardStoryInfo info;
            // Looks up by the card's id; a card without a story returns null silently, unlike the
            // story-id overload.
            if (!_cardStoryCardList.TryGetValue(cardInfo.cardId, out info))
            {
                return null;
            }

            return info;
        }

        private void SetupAbilityParameter(AbilityParameterMasterResponseData[] abilities)
        {
            this._abilityParameterList.Clear();

            if (abilities == null)
            {
                return;
            }

            foreach (AbilityParameterMasterResponseData tempAbility in abilities)
            {
                // Composite key: for example, effect type "X", rarity "R" and base value 10 give
                // "X_R_10". GetAbilityParameterInfo must build the key identically to hit.
                string key = tempAbility.effect_type + "_" + tempAbility.rarity + "_" + tempAbility.base_value;

                // A repeated key is logged and skipped rather than thrown, so the first row in
                // master order is kept.
                if (this._abilityParameterList.ContainsKey(key))
                {
                    Debug.LogError("Ability Parameter Master Error");
                    continue;
                }

                this._abilityParameterList.Add(key, tempAbility);
            }
        }

        public AbilityParameterInfo GetAbilityParameterInfo(string effectType, string rarity, int baseValue)
        {
            // Same concatenation as SetupAbilityParameter, so the rarity text passed in must match
            // the master's rarity text exactly.
            string key = effectType + "_" + rarity + "_" + baseValue;
            AbilityParameterMasterResponseData responseData;
            this._abilityParameterList.TryGetValue(key, out responseData);
            // On a miss responseData stays null and is still passed to the AbilityParameterInfo
            // constructor, so this method returns an object even when no row exists.
            return new AbilityParameterInfo(responseData);
        }

        private void SetupAbilityEnhanceTryCount(AbilitySettingMasterResponseData[] abilities)
        {
            this._abilityEnhanceList.Clear();

            if (abilities == null)
            {
                return;
            }

            foreach (AbilitySettingMasterResponseData tempAbility in abilities)
            {
                // Key built from the row's rarity and level, for example rarity "R" at level 3
                // gives "R_3"; repeated keys are logged and the first row is kept.
                string key = string.Format("{0}_{1}", tempAbility.rarity, tempAbility.level);

                if (this._abilityEnhanceList.ContainsKey(key))
                {
                    Debug.LogError("Ability Setting Master Error");
                    continue;
                }

                this._abilityEnhanceList.Add(key, tempAbility);
            }
        }

        public int GetAbilityEnhanceTryCount(GameEnum.AbilityRarity rarity, int level)
        {
            // The lookup key uses the enum's ToString, so a master row is only found when its
            // rarity text equals the GameEnum.AbilityRarity member name.
            string key = string.Format("{0}_{1}", rarity.ToString(), level);
            AbilitySettingMasterResponseData responseData;
            this._abilityEnhanceList.TryGetValue(key, out responseData);

            // データベースにデータなかったときは1を返す.
            if (responseData == null)
            {
                // With no matching row the caller gets 1 rather than 0 or an error.
                return 1;
            }

            return responseData.max_try_count;
        }

        public void SetupDress(DressMasterResponseData[] dresses)
        {
            // Both dress indexes are rebuilt together so they stay consistent.
            this._dressList.Clear();
            this._dressResourceList.Clear();

            if (dresses == null)
            {
                return;
            }

            foreach (DressMasterResponseData data in dresses)
            {
                DressInfo dressInfo = new DressInfo(data);
                // Keyed by dressId; a repeated dress id makes Add throw before the resource group
                // is touched.
                this._dressList.Add(dressInfo.dressId, dressInfo);

                // A resource group is created the first time its resource id is seen; later
                // dresses sharing the resource are appended in master order.
                if (!this._dressResourceList.ContainsKey(dressInfo.resourceId))
                {
                    this._dressResourceList.Add(dressInfo.resourceId, new List<DressInfo>());
                }

                this._dressResourceList[dressInfo.resourceId].Add(dressInfo);
            }
        }

        public DressInfo GetDressInfo(string id)
        {
            DressInfo dressInfo = null;
            this._dressList.TryGetValue(id, out dressInfo);
            return dressInfo;
        }

        public DressInfo GetDressInfoByResourceId(string resourceId, string characterId = null)
        {
            List<DressInfo> dressList;

            // An unknown resource id returns null.
            if (this._dressResourceList.TryGetValue(resourceId, out dressList) == false)
            {
                return null;
            }

            // With no character given, the first dress registered for the resource in master order
            // is returned.
            if (string.IsNullOrEmpty(characterId) == true)
            {
                return dressList[0];
            }

            // Find returns the first dress in the group with that characterId, or null if none
            // belongs to that character.
            return dressList.Find(x => x.characterId == characterId);
        }

        public List<DressInfo> GetDressInfos()
        {
            // Snapshot of all dresses in dictionary enumeration order; the list is new but the
            // DressInfo objects are shared.
            List<DressInfo> dressInfoList = new List<DressInfo>(this._dressList.Count);
            foreach (DressInfo info in this._dressList.Values)
            {
                dressInfoList.Add(info);
            }
            return dressInfoList;
        }

        public SkillInfo GetSkillInfo(string skillId)
        {
            SkillInfo info = null;
            // Returns null on a miss without logging.
            this._skillList.TryGetValue(skillId, out info);
            return info;
        }

        public void SetUpSkill(SkillMasterResponseData[] skills)
        {
            this._skillList.Clear();

            if (skills == null)
            {
                return;
            }

            foreach (SkillMasterResponseData skill in skills)
            {
                // Keyed by skill_id; a repeated id throws.
                this._skillList.Add(skill.skill_id, new SkillInfo(skill));
            }
        }

        public SkillEffectInfo GetSkillEffectInfo(string skillEffectId)
        {
            SkillEffectInfo info = null;
            // Returns null on a miss without logging.
            this._skillEffectList.TryGetValue(skillEffectId, out info);
            return info;
        }

        public void SetUpSkillEffect(SkillEffectMasterResponseData[] skills)
        {
            this._skillEffectList.Clear();

            if (skills == null)
            {
                return;
            }

            foreach (SkillEffectMasterResponseData skillEffect in skills)
            {
                // Keyed by skill_effect_id; a repeated id throws.
                this._skillEffectList.Add(skillEffect.skill_effect_id, new SkillEffectInfo(skillEffect));
            }
        }

        public void SetupVoice(VoiceMasterResponseData[] voices)
        {
            // Both voice indexes are rebuilt together so they stay consistent.
            this._voiceList.Clear();
            this._charaVoiceList.Clear();

            if (voices == null)
            {
                return;
            }

            foreach (VoiceMasterResponseData data in voices)
            {
                VoiceInfo voiceInfo = new VoiceInfo(data);
                // Keyed by voiceId; a repeated id throws. The same object is then added to its
                // character's group.
                this._voiceList.Add(voiceInfo.voiceId, voiceInfo);

                if (!this._charaVoiceList.ContainsKey(voiceInfo.characterId))
                {
                    this._charaVoiceList.Add(voiceInfo.characterId, new List<VoiceInfo>());
                }

                this._charaVoiceList[voiceInfo.characterId].Add(voiceInfo);
            }
        }

        public VoiceInfo GetVoiceInfo(string voiceId)
        {
            VoiceInfo voiceInfo;
            this._voiceList.TryGetValue(voiceId, out voiceInfo);
            return voiceInfo;
        }

        public VoiceInfo GetVoiceInfo(string characterId, GameEnum.VoiceSituationType situation)
        {
            if (this._charaVoiceList == null)
            {
                Debug.LogError("Voice Master Not Found.");
                return null;
            }

            List<VoiceInfo> voices = null;
            // Scans the character's voices in master order and returns the first with the
            // situation; no conditions are checked here.
            if (this._charaVoiceList.TryGetValue(characterId, out voices))
            {
                foreach (VoiceInfo voice in voices)
                {
                    if (voice.HasVoiceSituation(situation))
                    {
                        return voice;
                    }
                }
            }

            // Logged for an unknown character as well as for a character without the situation;
            // GetSituationVoice relies on the null to fall back.
            Debug.LogError(string.Format("Voice [{0}, {1}] Not Found.", characterId, situation.ToString()));
            return null;
        }

        public List<VoiceInfo> GetVoiceInfoList(GameEnum.VoiceSituationType situation)
        {
            // Collects voices of every character that have the situation and whose conditions pass
            // at call time, in dictionary enumeration order.
            List<VoiceInfo> hitVoice = new List<VoiceInfo>();
            if (this._voiceList != null)
            {
                foreach (VoiceInfo voiceInfo in this._voiceList.Values)
                {
                    if (voiceInfo.HasVoiceSituation(situation) && DalnomexConditionUtility.CheckCondition(voiceInfo.conditions))
                    {
                        hitVoice.Add(voiceInfo);
                    }
                }
            }

            return hitVoice;
        }
        /// <summary>
        /// Picks the highest priority among GetVoiceInfoList's results; the strict comparison keeps
        /// the first one met on ties, and an empty result gives null.
        /// </summary>
        public VoiceInfo GetMostPriorityVoiceInfo(GameEnum.VoiceSituationType situation)
        {
            VoiceInfo highPriorityVoince = null;
            List<VoiceInfo> hitVoice = GetVoiceInfoList(situation);

            foreach (VoiceInfo voice in hitVoice)
            {
                if (highPriorityVoince == null || highPriorityVoince.priority < voice.priority)
                {
                    highPriorityVoince = voice;
                }
            }

            return highPriorityVoince;
        }

        public string GetSituationVoice(GameEnum.VoiceSituationType situation, string characterId = null)
        {
            // Without an explicit character, the user's chosen system-voice character from
            // DalnomexDataManager is used.
            string tempCharacterId;
            if (string.IsNullOrEmpty(characterId))
            {
                tempCharacterId = DalnomexDataManager.GetUser().GetSystemVoiceCharacter();
            }
            else
            {
                tempCharacterId = characterId;
            }

            // The voice master is consulted first; a miss still logs an error inside GetVoiceInfo
            // before the fallback below is tried.
            VoiceInfo info = this.GetVoiceInfo(tempCharacterId, situation);
            if (info != null)
            {
                return info.voiceId;
            }

            // Fallback voice ids are formatted from the character id. For example, character "c01"
            // with BATTLE_START gives "vo_cmn_c01_quest-start-01".
            switch (situation)
            {
                case GameEnum.VoiceSituationType.CHARACTER_PAGE_TRANSIT:    // キャラクター一覧
                    return string.Format("vo_cmn_{0}_chrtop-01", tempCharacterId);
                case GameEnum.VoiceSituationType.BATTLE_START:    // バトル開始
                    return string.Format("vo_cmn_{0}_quest-start-01", tempCharacterId);
                case GameEnum.VoiceSituationType.ARENAN_START:    // アリーナ
                    return string.Format("vo_cmn_{0}_arena-start-01", tempCharacterId);
                case GameEnum.VoiceSituationType.MYPAGE_TRANSIT:    // マイページ遷移時
                    return string.Format("vo_cmn_{0}_transit-01", tempCharacterId);
                case GameEnum.VoiceSituationType.AREA_SELECT:       // エリア選択時
                    return string.Format("vo_cmn_{0}_transit-02", tempCharacterId);
                case GameEnum.VoiceSituationType.STATUS_TRANSIT: // ステータス画面遷移
                    return string.Format("vo_cmn_{0}_transit-04", tempCharacterId);
                case GameEnum.VoiceSituationType.QUEST_TRANSIT: // クエスト遷移
                    return string.Format("vo_cmn_{0}_transit-05", tempCharacterId);
                case GameEnum.VoiceSituationType.STORY_TRANSIT: // ストーリー遷移
                    return string.Format("vo_cmn_{0}_transit-06", tempCharacterId);
                case GameEnum.VoiceSituationType.GACHA_TRANSIT: // ガチャ遷移
                    return string.Format("vo_cmn_{0}_transit-07", tempCharacterId);
                case GameEnum.VoiceSituationType.AREANA_TRANSIT: // アリーナ遷移
                    return string.Format("vo_cmn_{0}_transit-08", tempCharacterId);
                // Any situation without a fallback pattern logs an error and returns null.
                default:
                    Debug.LogErrorFormat("VoiceDataNotFound. Chr: {0} Type: {1}", tempCharacterId, situation.ToString());
                    return null;
            }
        }

        public void SetupTicker(TickerMasterResponseData[] tickers)
        {
            this._tickerList.Clear();

            if (tickers == null)
            {
                return;
            }

            foreach (TickerMasterResponseData data in tickers)
            {
                TickerInfo tickerInfo = new TickerInfo(data);
                // Tickers are kept in master order, which GetTickerInfoList preserves.
                this._tickerList.Add(tickerInfo);
            }
        }

        public List<TickerInfo> GetTickerInfoList()
        {
            // Conditions are evaluated on every call, so the result reflects the current user
            // state rather than the state at setup.
            List<TickerInfo> hitTickers = new List<TickerInfo>();

            foreach (TickerInfo tickerInfo in this._tickerList)
            {
                if (DalnomexConditionUtility.CheckCondition(tickerInfo.conditions))
                {
                    hitTickers.Add(tickerInfo);
                }
            }

            return hitTickers;
        }


        public void SetupExchange(ExchangeMasterResponseData[] exchanges)
        {
            this._exchangeList.Clear();

            if (exchanges == null)
            {
                return;
            }

            foreach (ExchangeMasterResponseData data in exchanges)
            {
                ExchangeInfo info = new ExchangeInfo(data);
                // Keyed by exchangeId; a repeated id throws.
                this._exchangeList.Add(info.exchangeId, info);
            }
        }

        public List<ExchangeInfo> GetExchangeInfoList()
        {
            // Snapshot in dictionary enumeration order with no sorting; the ExchangeInfo objects
            // are shared.
            List<ExchangeInfo> hitExchanges = new List<ExchangeInfo>();

            foreach (KeyValuePair<string, ExchangeInfo> exchangePair in this._exchangeList)
            {
                hitExchanges.Add(exchangePair.Value);
            }

            return hitExchanges;
        }

        public ExchangeInfo GetExchangeInfo(string exchangeId)
        {
            ExchangeInfo info = null;
            this._exchangeList.TryGetValue(exchangeId, out info);
            return info;
        }

        public void SetupExchangeMaterial(ExchangeMaterialMasterResponseData[] exchangeMaterials)
        {
            this._exchangeMaterialList.Clear();

            if (exchangeMaterials == null)
            {
                return;
            }

            foreach (ExchangeMaterialMasterResponseData data in exchangeMaterials)
            {
                ExchangeMaterialInfo info = new ExchangeMaterialInfo(data);
                // Keyed by exchangeMaterialId; a repeated id throws.
                this._exchangeMaterialList.Add(info.exchangeMaterialId, info);
            }
        }

        public List<ExchangeMaterialInfo> GetMaterialInfoList()
        {
            // Snapshot in dictionary enumeration order with no sorting.
            List<ExchangeMaterialInfo> hitExchanges = new List<ExchangeMaterialInfo>();

            foreach (KeyValuePair<string, ExchangeMaterialInfo> exchangePair in this._exchangeMaterialList)
            {
                hitExchanges.Add(exchangePair.Value);
            }

            return hitExchanges;
        }

        public ExchangeMaterialInfo GetMaterialInfo(string exchangeMaterialId)
        {
            ExchangeMaterialInfo info = null;
            this._exchangeMaterialList.TryGetValue(exchangeMaterialId, out info);
            return info;
        }

        public void SetupGrade(GradeMasterResponseData[] gradeData)
        {
            this._gradeList.Clear();

            if (gradeData == null)
            {
                return;
            }

            foreach (GradeMasterResponseData data in gradeData)
            {
                GradeInfo info = new GradeInfo(data);
                // Keyed by gradeId; a repeated id throws.
                this._gradeList.Add(info.gradeId, info);
            }
        }

        public GradeInfo GetGradeInfo(string gradeId)
        {
            GradeInfo info = null;
            this._gradeList.TryGetValue(gradeId, out info);
            return info;
        }

        public List<GradeInfo> GetGradeInfoList()
        {
            // Rebuilt and sorted ascending by sequence on every call; GetNextGrade depends on this
            // order.
            List<GradeInfo> hitGrades = new List<GradeInfo>();

            foreach (KeyValuePair<string, GradeInfo> gradePair in this._gradeList)
            {
                hitGrades.Add(gradePair.Value);
            }

            hitGrades.Sort(delegate (GradeInfo l, GradeInfo r) { return l.sequence - r.sequence; });
            return hitGrades;
        }

        public GradeInfo GetNextGrade(GradeInfo grade)
        {
            // A null grade yields null instead of throwing.
            if (grade == null)
            {
                return null;
            }

            // Set once the given grade is found, so the following element of the sorted list is
            // returned. With grades A, B, C at sequences 1, 2, 3, the next of B is C.
            bool targetGrade = false;
            foreach (GradeInfo gradeInfo in GetGradeInfoList())
            {
                if (targetGrade)
                {
                    return gradeInfo;
                }

                if (gradeInfo.gradeId == grade.gradeId)
                {
                    targetGrade = true;
                }
            }

            // Reached when the grade is last in sequence order, as C in the example above, or when
            // its id is not in the master.
            return null;
        }

        public void SetupItem(ItemMasterResponseData[] items)
        {
            this._itemList.Clear();

            if (items == null)
            {
                return;
            }

            foreach (ItemMasterResponseData data in items)
            {
                ItemInfo info = new ItemInfo(data);
                // Keyed by itemId; a repeated id throws.
                this._itemList.Add(info.itemId, info);
            }
        }

        public List<ItemInfo> GetItemInfoList()
        {
            List<ItemInfo> hitItems = new List<ItemInfo>();

            foreach (KeyValuePair<string, ItemInfo> itemPair in this._itemList)
            {
                hitItems.Add(itemPair.Value);
            }

            return hitItems;
        }

        public List<ItemInfo> GetItemInfoList(GameEnum.ItemCategory target)
        {
            List<ItemInfo> hitItems = new List<ItemInfo>();

            foreach (KeyValuePair<string, ItemInfo> itemPair in this._itemList)
            {
                // Filters on the category in the item's effect, in dictionary enumeration order.
                if (itemPair.Value.effect.category == target)
                {
                    hitItems.Add(itemPair.Value);
                }
            }

            return hitItems;
        }

        public ItemInfo GetItemInfo(string itemId)
        {
            ItemInfo info = null;
            // Returns null on a miss without logging.
            this._itemList.TryGetValue(itemId, out info);
            return info;
        }

        /// <summary>
        /// 生い立ち情報のセットアップ処理
        /// </summary>
        public void SetupIntimacyReward(IntimacyRewardsMasterResponseData[] intimacyRewards)
        {
            // Replaces the whole reward object rather than clearing it; the array is passed as-is,
            // even when null.
            this._intimacyRewardList = new IntimacyRewardListInfo(intimacyRewards);
        }
        public List<IntimacyRewardInfo> GetIntimacyRewardList(string charaId)
        {
            // Forwards to the reward object, which exists once the constructor has run
            // SetupIntimacyReward.
            return this._intimacyRewardList.GetIntimacyRewardList(charaId);
        }
        public List<IntimacyRewardInfo> GetIntimacyRewards(string charaId, int beforeLv)
        {
            // Forwards the character id and the level before the change to the reward object,
            // which selects the rewards.
            return this._intimacyRewardList.GetIntimacyRewards(charaId, beforeLv);
        }

        public int GetStoryIntimacyLevel(string storyId)
        {
            // Forwards the story lookup to the reward object.
            return this._intimacyRewardList.GetStoryIntimacyLevel(storyId);
        }

        public InherenceInfo GetInherence(string id)
        {
            InherenceInfo info;
            // A miss logs a warning and returns null.
            if (!_inherenceList.TryGetValue(id, out info))
            {
                Debug.LogWarning("Inherence Not Found :" + id);
            }

            return info;
        }

        /// <summary>
        /// 覚醒情報のセットアップ処理
        /// </summary>
        private void SetupInherence(InherenceMasterResponseData[] data)
        {
            this._inherenceList.Clear();

            if (data != null)
            {
                foreach (InherenceMasterResponseData inherence in data)
                {
                    // Keyed by inherence_id; a null array leaves the table empty.
                    this._inherenceList.Add(inherence.inherence_id, new InherenceInfo(inherence));
                }
            }
        }

        /// <summary>
        /// One MypageIdleMotionList per characterId, filled by AddMypageIdleMotion.
        /// </summary>
        private Dictionary<string, MypageIdleMotionList> _mypageIdleMotions = new Dictionary<string, MypageIdleMotionList>();
        public MypageIdleMotionInfo GetMypageIdleMotion(string characterId, GameEnum.MypagePlaceType placeType, bool vr = false)
        {
            // When GetSafe yields null for the character, the method returns null instead of
            // searching.
            MypageIdleMotionList list = _mypageIdleMotions.GetSafe(characterId);
            if (list != null)
            {
                // The per-character list returns its first motion whose place type and vr flag
                // both match.
                return list.GetMotion(placeType, vr);
            }

            return null;
        }

        private void SetupMypageIdleMotion(MypageIdleMotionMasterResponseData[] motions)
        {
            _mypageIdleMotions.Clear();

            if (motions == null)
            {
                return;
            }

            foreach (MypageIdleMotionMasterResponseData tmp in motions)
            {
                MypageIdleMotionInfo info = new MypageIdleMotionInfo(tmp);
                // Each row is wrapped and grouped by character through AddMypageIdleMotion.
                AddMypageIdleMotion(info);
            }
        }

        private void AddMypageIdleMotion(MypageIdleMotionInfo motion)
        {
            // The character's list is created and registered the first time one of its motions is
            // seen.
            MypageIdleMotionList list = _mypageIdleMotions.GetSafe(motion.characterId);
            if (list == null)
            {
                list = new MypageIdleMotionList();
                _mypageIdleMotions.Add(motion.characterId, list);
            }

            list.AddMotion(motion);
        }

        /// <summary>
        /// Reaction motions grouped by the pair of idle motion id and reaction type; lookups build
        /// a new relation from the same two values, so hits depend on the relation type comparing
        /// by those values.
        /// </summary>
        Dictionary<MypageReactionMotionRelation, List<MypageReactionMotionInfo>> _mypageReactionMotionLists = new Dictionary<MypageReactionMotionRelation, List<MypageReactionMotionInfo>>();
        /// <summary>
        /// For each idle motion id, the distinct reaction motion ids that can follow it.
        /// </summary>
        Dictionary<string, HashSet<string>> _mypageReactionMotionIds = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// For each reaction motion id, the voice ids from its rows, possibly repeated and spanning
        /// several characters; they are filtered per character when read.
        /// </summary>
        Dictionary<string, List<string>> _mypageReactionMotionVoiceIds = new Dictionary<string, List<string>>();
        private void SetupMypageReactionMotion(MypageReactionMotionMasterResponseData[] motions)
        {
            _mypageReactionMotionLists.Clear();

            if (motions == null)
            {
                return;
            }

            foreach (MypageReactionMotionMasterResponseData tmp in motions)
            {
                MypageReactionMotionInfo info = new MypageReactionMotionInfo(tmp);

                // The relation pairs the idle motion this reaction starts from with the reaction
                // type, and serves as the grouping key.
                MypageReactionMotionRelation relation = new MypageReactionMotionRelation(info.mypageIdleMotionId, info.reactionType);

                // アニメーションリレーションを登録する
                List<MypageReactionMotionInfo> infoList;
                if (this._mypageReactionMotionLists.TryGetValue(relation, out infoList))
                {
                    infoList.Add(info);
                }
                else
                {
                    infoList = new List<MypageReactionMotionInfo>();
                    infoList.Add(info);
                }

                // Writing back registers a newly created list; for an existing list it reassigns
                // the same instance.
                this._mypageReactionMotionLists[relation] = infoList;

                // アニメーションIdだけのリストを作成する
                HashSet<string> motionIdList;
                if (this._mypageReactionMotionIds.TryGetValue(info.mypageIdleMotionId, out motionIdList))
                {
                    motionIdList.Add(info.mypageReactionMotionId);
                }
                else
                {
                    motionIdList = new HashSet<string>();
                    motionIdList.Add(info.mypageReactionMotionId);
                }
                // Written back so a newly created set is registered; the HashSet keeps each
                // reaction motion id once per idle motion.
                this._mypageReactionMotionIds[info.mypageIdleMotionId] = motionIdList;

                // アニメーションIdごとに可能性のあるキャラクターのボイスリストを作成する
                List<string> voices;
                if (this._mypageReactionMotionVoiceIds.TryGetValue(info.mypageReactionMotionId, out voices))
                {
                    voices.Add(info.voiceId);
                }
                else
                {
                    voices = new List<string>();
                    voices.Add(info.voiceId);
                }
                // A List rather than a set, so one voice id appears as many times as it is listed
                // in rows for this motion.
                this._mypageReactionMotionVoiceIds[info.mypageReactionMotionId] = voices;
            }
        }

        /// <summary>
        /// アイドルモーションから、条件を満たす反応モーションのリストを返す
        /// </summary>
        public List<MypageReactionMotionInfo> GetMypageReactionMotionList(string idleMotionId, GameEnum.MypageReactionType reactionType, string characterId = null)
        {
            // Returns null when the idle motion and reaction type pair is unknown, otherwise a new
            // filtered list that may be empty.
            List<MypageReactionMotionInfo> temp;

            MypageReactionMotionRelation relation = new MypageReactionMotionRelation(idleMotionId, reactionType);
            if (this._mypageReactionMotionLists.TryGetValue(relation, out temp))
            {
                List<MypageReactionMotionInfo> reactionMotionList = new List<MypageReactionMotionInfo>();

                // 条件をフィルタする
                if (temp != null)
                {
                    foreach (MypageReactionMotionInfo t in temp)
                    {
                        // Each row must pass its conditions generally; when a characterId is
                        // given, the conditions must also pass when checked for that character.
                        if (!DalnomexConditionUtility.CheckCondition(t.conditions))
                        {
                            continue;
                        }
                        if (characterId == null || DalnomexConditionUtility.CheckCondition(t.conditions, characterId))
                        {
                            reactionMotionList.Add(t);
                        }
                    }
                }
                return reactionMotionList;
            }
            return null;
        }

        public HashSet<string> GetMypageReactionMotionIds(string idleMotionId)
        {
            HashSet<string> motionIds;

            // Returns the stored set itself, or null when the idle motion has no reactions.
            if (this._mypageReactionMotionIds.TryGetValue(idleMotionId, out motionIds))
            {
                return motionIds;
            }

            return null;
        }

        public List<string> GetMypageReactionMotionVoiceIds(string reactionMotionId, string characterId)
        {
            List<string> voiceIds;

            // An unknown reaction motion gives null; otherwise the voice ids are narrowed to the
            // requested character.
            if (this._mypageReactionMotionVoiceIds.TryGetValue(reactionMotionId, out voiceIds))
            {
                return _GetVoiceIdListWithoutOtherCharacter(voiceIds, characterId);
            }

            return null;
        }

        private List<string> _GetVoiceIdListWithoutOtherCharacter(List<string> voiceIds, string characterId)
        {
            List<string> ids = new List<string>();
            VoiceInfo voice;
            foreach (string id in voiceIds)
            {
                // Keeps ids that exist in the voice master and belong to characterId; ids without
                // a voice master row are dropped, and repeats are kept in order.
                if (_voiceList.TryGetValue(id, out voice) && voice.characterId == characterId)
                {
                    ids.Add(id);
                }
            }

            return ids;
        }

        /// <summary>
        /// Login motions grouped by the pair of characterId and situation type, each group held in
        /// a MypageLoginMotionList.
        /// </summary>
        Dictionary<MypageLoginMotionRelation, MypageLoginMotionList> _mypageLoginMotionLists = new Dictionary<MypageLoginMotionRelation, MypageLoginMotionList>();
        private void SetupMypageLoginMotion(MypageLoginMotionMasterResponseData[] motions)
        {
            _mypageLoginMotionLists.Clear();

            if (motions == null)
            {
                return;
            }

            foreach (MypageLoginMotionMasterResponseData tmp in motions)
            {
                MypageLoginMotionInfo info = new MypageLoginMotionInfo(tmp);

                MypageLoginMotionRelation relation = new MypageLoginMotionRelation(info.characterId, info.situationType);

                // アニメーションリレーションを登録する
                MypageLoginMotionList infoList;
                if (this._mypageLoginMotionLists.TryGetValue(relation, out infoList))
                {
                    infoList.AddElement(info);
                }
                else
                {
                    // A new group is created from its first row; later rows for the same pair are
                    // appended with AddElement.
                    infoList = new MypageLoginMotionList(info);
                }
                this._mypageLoginMotionLists[relation] = infoList;
            }
        }
        public MypageLoginMotionList GetMypageLoginMotionList(string characterId, GameEnum.MypageSituationType type)
        {
            // The lookup key is built the same way as in setup, and an unknown pair returns null.
            MypageLoginMotionRelation mypageLoginMotionRelation = new MypageLoginMotionRelation(characterId, type);
            MypageLoginMotionList loginMotionList;
            if (this._mypageLoginMotionLists.TryGetValue(mypageLoginMotionRelation, out loginMotionList))
            {
                return loginMotionList;
            }

            return null;
        }

        /// <summary>
        /// マイページのキャラクターが発言する内容をセットアップ
        /// </summary>
        private void SetupMypageIdleVoice(MypageIdleVoiceMasterResponseData[] voices)
        {
            // Rows are appended to _mypageIdleVoiceList; a null array adds nothing.
            if (voices == null)
            {
                return;
            }

            foreach (MypageIdleVoiceMasterResponseData tmp in voices)
            {
                MypageIdleVoiceInfo info = new MypageIdleVoiceInfo(tmp);
                // MypageIdleVoiceInfoList groups the rows internally; GetList later retrieves them
                // by character and idle motion.
                this._mypageIdleVoiceList.AddInfo(info);
            }
        }

        private MypageIdleVoiceInfoList _mypageIdleVoiceList = new MypageIdleVoiceInfoList();
        /// <summary>
        /// 条件をクリアしている情報のリストを返す
        /// </summary>
        public List<string> GetMypageIdleVoiceInfoList(string characterId, string idleMotionId)
        {
            // Null when there are no idle voices for this character and idle motion pair.
            List<MypageIdleVoiceInfo> list = _mypageIdleVoiceList.GetList(characterId, idleMotionId);
            if (list == null)
            {
                return null;
            }

            // 必要な情報だけに絞る。VoiceIdで合っていればいいのでHashSetにいれます
            HashSet<string> hasVoice = new HashSet<string>();

            for (int i = 0; i < list.Count; i++)
            {
                MypageIdleVoiceInfo info = list[i];
                // 条件を満たすかを確認する
                if (DalnomexConditionUtility.CheckCondition(list[i].conditions))
                {
                    hasVoice.Add(info.voiceId);
                }
            }

            return new List<string>(hasVoice);
        }

        private List<MypageBackgroundInfo> _mypageBackgroundList = new List<MypageBackgroundInfo>();
        /// <summary>
        /// マイページバックグラウンドのセットアップ
        /// </summary>
        private void SetupMypageBackground(MypageBackgroundMasterResponseData[] backgrounds)
        {
            if (backgrounds == null)
            {
                return;
            }

            foreach (MypageBackgroundMasterResponseData tempBackground in backgrounds)
            {
                MypageBackgroundInfo background = new MypageBackgroundInfo(tempBackground);
                // Backgrounds are kept in master order; GetCurrentMypageBackgroundInfo scans them
                // in that order.
                this._mypageBackgroundList.Add(background);
            }
        }
        /// <summary>
        /// 現在のマイページ背景の設定情報を取得する
        /// </summary>
        public MypageBackgroundInfo GetCurrentMypageBackgroundInfo()
        {
            MypageBackgroundInfo picked = null;

            // Picks the highest-sequence background whose conditions pass. With sequences 1
            // (passes), 3 (fails), 2 (passes), the result is 2.
            for (int i = 0; i < this._mypageBackgroundList.Count; i++)
            {
                MypageBackgroundInfo current = this._mypageBackgroundList[i];

                // SequenceNoの高いものを採用する
                if (picked == null || current.sequence > picked.sequence)
                {
                    // 条件を満たす場合のみ適応
                    if (DalnomexConditionUtility.CheckCondition(current.conditions))
                    {
                        picked = current;
                    }
                }
            }
            return picked;
        }

        private List<ChargeBonusInfo> _chargeBonusList = new List<ChargeBonusInfo>();
        /// <summary>
        /// チャージボーナスのセットアップ
        /// </summary>
        private void SetupChargeBonus(ChargeBonusMasterResponseData[] datas)
        {
            if (datas == null)
            {
                return;
            }

            foreach (ChargeBonusMasterResponseData tmp in datas)
            {
                ChargeBonusInfo tmpInfo = new ChargeBonusInfo(tmp);
                // Bonuses are kept in master order, which the returned lists preserve.
                this._chargeBonusList.Add(tmpInfo);
            }
        }

        /// <summary>
        /// True when any entry of platform_list equals 1; a null condition, null list or empty list
        /// gives false.
        /// </summary>
        private bool PlatformCheck(ChargeBonusConditionInfo condition)
        {
            if (condition == null || condition.platform_list == null || condition.platform_list.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < condition.platform_list.Length; i++)
            {
                if (condition.platform_list[i] == 1)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 現在有効なチャージボーナスリストを取得する
        /// </summary>
        public List<ChargeBonusInfo> GetCurrentChargeBonusesInfo()
        {
            List<ChargeBonusInfo> list = new List<ChargeBonusInfo>();
            // The current time is read once so every bonus is judged against the same instant.
            ulong now = DalnomexDataManager.GetTimeInfo().Now;
            for (int i = 0; i < _chargeBonusList.Count; i++)
            {
                ChargeBonusInfo info = _chargeBonusList[i];

                // The user's purchase record for this bonus may be null, meaning no purchases, and
                // then the limit check is skipped.
                UserChargeBonusInfo userChargeInfo = DalnomexDataManager.GetUser().GetUserChargeBonus(info.chargeBonusId);

                // 購入上限を超えている場合はSkip
                if (userChargeInfo != null && info.condition != null && info.condition.limitedCount <= userChargeInfo.count)
                {
                    continue;
                }

                // 対象OSではない場合はSkip
                if (info.condition != null && !PlatformCheck(info.condition))
                {
                    continue;
                }

                // プレイ時間を超えている場合はSkip
                if (info.condition != null && info.condition.playTime > 0 && DalnomexDataManager.GetUser().createTime + info.condition.playTimeLong < now)
                {
                    continue;
                }

                // With a term present, the bonus is kept only while the time info reports the
                // target as inside start and end.
                if (info.condition != null && info.condition.term != null && !DalnomexDataManager.GetTimeInfo().IsTargetInside(info.condition.term.start, info.condition.term.end))
                {
                    continue;
                }

                list.Add(info);
            }

            return list;
        }
        /// <summary>
        /// チャージボーナスを商品別に整理して返す
        /// </summary>
        public Dictionary<string, List<Tuple<ChargeBonusInfo, ChargeBonusValueInfo>>> GetChargeBonusValues()
        {
            // Groups the currently valid bonuses by product id. A bonus with values for products P
            // and Q appears under both, and one with two values for P appears twice under P.
            Dictionary<string, List<Tuple<ChargeBonusInfo, ChargeBonusValueInfo>>> bonusDic = new Dictionary<string, List<Tuple<ChargeBonusInfo, ChargeBonusValueInfo>>>();
            List<ChargeBonusInfo> chargeBonusInfos = GetCurrentChargeBonusesInfo();
            foreach (ChargeBonusInfo bonus in chargeBonusInfos)
            {
                foreach (ChargeBonusValueInfo value in bonus.values)
                {
                    // When GetSafe yields null for a product, a new list is started; writing it
                    // back registers it, and for an existing list it reassigns the same instance.
                    List<Tuple<ChargeBonusInfo, ChargeBonusValueInfo>> tmpList = bonusDic.GetSafe(value.productId);
                    if (tmpList == null)
                    {
                        tmpList = new List<Tuple<ChargeBonusInfo, ChargeBonusValueInfo>>();
                    }

                    tmpList.Add(new Tuple<ChargeBonusInfo, ChargeBonusValueInfo>(bonus, value));
                    bonusDic[value.productId] = tmpList;
                }
            }

            return bonusDic;
        }

        private List<MypageSubCharacterMotionInfo> _subCharacterMotionList = new List<MypageSubCharacterMotionInfo>();
        private void SetupMypageSubCharacterMotion(MypageSubCharacterMotionMasterResponseData[] datas)
        {
            if (datas == null)
            {
                return;
            }

            foreach (MypageSubCharacterMotionMasterResponseData tmp in datas)
            {
                MypageSubCharacterMotionInfo tmpInfo = new MypageSubCharacterMotionInfo(tmp);
                // Motions are kept in master order, which the selection below scans in.
                this._subCharacterMotionList.Add(tmpInfo);
            }
        }

        public string GetRandomSubCharacterMotion(string subCharacterId)
        {
            // A null or empty id, or an empty motion list, returns null.
            if (string.IsNullOrEmpty(subCharacterId) || this._subCharacterMotionList == null || this._subCharacterMotionList.Count == 0)
            {
                return null;
            }

            List<MypageSubCharacterMotionInfo> tempList = new List<MypageSubCharacterMotionInfo>();

            // Becomes true once the first eligible non-default motion is found; from then on only
            // non-default motions are collected.
            bool findDefault = false;

            for (int i = 0; i < this._subCharacterMotionList.Count; i++)
            {
                // 条件を満たさないもの、該当キャラ以外はSKIP
                if (!DalnomexConditionUtility.CheckCondition(this._subCharacterMotionList[i].conditions))
                {
                    continue;
                }

                if (this._subCharacterMotionList[i].subCharacterId != subCharacterId)
                {
                    continue;
                }

                // 初出でdefault出なかったらクリア
                if (!findDefault)
                {
                    // Default motions are gathered until a non-default one appears; that clears
                    // them, so non-default motions always take precedence. Trace: D1, D2, N1, D3,
                    // N2 gives [D1, D2], then [N1], then [N1, N2].
                    if (!this._subCharacterMotionList[i].isDefault)
                    {
                        tempList.Clear();
                        findDefault = true;
                    }
                    /// そのままApnd
                    tempList.Add(this._subCharacterMotionList[i]);
                }
                else
                {
                    if (!this._subCharacterMotionList[i].isDefault)
                    {
                        tempList.Add(this._subCharacterMotionList[i]);
                    }
                }
            }

            // No eligible motion for this sub character gives null.
            if (tempList.Count == 0)
            {
                return null;
            }

            // Shuffle
            TalsaRa.Utility.Shuffle(tempList);

            // The chosen motion id is converted to a resource name through DalnomexResourceDefine
            // before it is returned.
            return DalnomexResourceDefine.Motion.GetMypageMotion(tempList[0].mypageSubCharacterMotionId);
        }

        /// <summary>
        /// ミッションの生成
        /// </summary>
        private void SetupMission(MissionMasterResponseData[] missions)
        {
            this._missionIdList.Clear();
            this._missionCategoryList.Clear();

            if (missions == null)
            {
                return;
            }

            foreach (MissionMasterResponseData missionInfo in missions)
            {
                MissionInfo data = new MissionInfo(missionInfo);
                // Keyed by mission_id; a repeated id throws.
                this._missionIdList.Add(missionInfo.mission_id, data);

                // Returns the category's existing list or a new empty one; writing it back
                // registers a newly created list.
                List<MissionInfo> list = GetMissionInfo(missionInfo.category);
                list.Add(data);
                this._missionCategoryList[missionInfo.category] = list;
            }
        }

        /// <summary>
        /// ミッションイベントのセットアップ
        /// </summary>
        private void SetupMissionEvent(MissionEventMasterResponseData[] missions)
        {
            this._missionEventList.Clear();

            if (missions == null)
            {
                return;
            }

            foreach (MissionEventMasterResponseData event_ in missions)
            {
                // Keyed by mission_event_id; a repeated id throws.
                this._missionEventList.Add(event_.mission_event_id, new MissionEventInfo(event_));
            }
        }

        /// <summary>
        /// ミッション情報を取得する
        /// </summary>
        public MissionInfo GetMissionInfo(string id)
        {
            MissionInfo info = null;
            // A miss logs a warning and returns null.
            if (!this._missionIdList.TryGetValue(id, out info))
            {
                Debug.LogWarning("Mission Not Found:" + id);
            }
            return info;
        }

        public List<MissionInfo> GetMissionInfo(GameEnum.MissionCategory category)
        {
            List<MissionInfo> list = null;

            // An unknown category gets a new empty list that is not stored, so changes to it are
            // lost. A known category returns the stored list itself.
            if (!this._missionCategoryList.TryGetValue(category, out list))
            {
                list = new List<MissionInfo>();
            }

            return list;
        }

        /// <summary>
        /// ミッションイベント情報を取得する
        /// </summary>
        public MissionEventInfo GetMissionEventInfo(string missionEventId)
        {
            MissionEventInfo info = null;
            // Returns null on a miss without logging.
            this._missionEventList.TryGetValue(missionEventId, out info);
            return info;
        }

        /// <summary>
        /// キャンペーンの設定
        /// </summary>
        private void SetupCampaign(CampaignMasterResponseData[] campaigns)
        {
            _campaignIdList.Clear();

            if (campaigns != null)
            {
                foreach (CampaignMasterResponseData campaign in campaigns)
                {
                    // Keyed by campaign_id; a null array leaves the table empty.
                    _campaignIdList.Add(campaign.campaign_id, new CampaignInfo(campaign));
                }
            }
        }

        /// <summary>
        /// 条件に当てはまるキャンペーン情報を取得する
        /// </summary>
        public List<CampaignInfo> GetCampaignInfo(string areaId = null)
        {
            List<CampaignInfo> list = new List<CampaignInfo>();

            foreach (CampaignInfo info in _campaignIdList.Values)
            {
                // タイプがチェック済みならSkip
                bool checkedType = true;
                foreach (CampaignValueInfo value in info.values)
                {
                    if (value.type != GameEnum.CampaignType.ARENA_MEDAL_DROP
                        && value.type != GameEnum.CampaignType.ARENA_SUPPORT
                        && value.type != GameEnum.CampaignType.TRAINING_INTIMACY)
                    {
                        checkedType = false;
                        break;
                    }
                }

                if (checkedType)
                {
                    continue;
                }

                // The remaining campaigns are kept only if their own condition check passes for
                // the given area id, which may be null.
                if (info.CheckCondition(areaId))
                {
                    list.Add(info);
                }
            }

            return list;
        }

        public List<CampaignInfo> GetCampaignInfo(GameEnum.CampaignType type)
        {
            List<CampaignInfo> list = new List<CampaignInfo>();

            foreach (CampaignInfo info in _campaignIdList.Values)
            {
                // タイプチェック
                if (!info.HasType(type))
                {
                    continue;
                }

                if (info.CheckCondition(null))
                {
                    list.Add(info);
                }
            }

            return list;
        }

        /// <summary>
        /// 豆知識を設定する
        /// </summary>
        public void SetTips(TipMasterResponseData[] tips)
        {
            _tipList.Clear();

            // Every TipType value gets an empty list first, so the indexer below finds its key and
            // GetRandomTip can skip empty types.
            foreach (GameEnum.TipType type in Enum.GetValues(typeof(GameEnum.TipType)))
            {
                _tipList.Add(type, new List<TipInfo>());
            }

            if (tips == null)
            {
                return;
            }

            foreach (TipMasterResponseData tip in tips)
            {
                if (tip.list == null)
                {
                    // A tip row with no list contributes nothing.
                    continue;
                }

                foreach (TipListResponseData list in tip.list)
                {
                    // Each entry is filed under its own tip_type, so one row can feed several
                    // types.
                    _tipList[list.tip_type].Add(new TipInfo(list));
                }
            }
        }

        public TipInfo GetRandomTip(GameEnum.TipType? type = null)
        {
            // With SetTips run, the dictionary holds every enum key, so this exit applies only
            // when TipType has no values.
            if (this._tipList == null || this._tipList.Count == 0)
            {
                return null;
            }

            List<List<TipInfo>> tipInfoLists = new List<List<TipInfo>>();
            foreach (KeyValuePair<GameEnum.TipType, List<TipInfo>> pair in this._tipList)
            {
                // A null type means all types; otherwise only that type's list is considered.
                if (type != null && type != pair.Key)
                {
                    continue;
                }

                if (pair.Value == null || pair.Value.Count <= 0)
                {
                    continue;
                }

                // Eligibility is evaluated at call time; types with no eligible tip drop out of
                // the draw.
                List<TipInfo> eligibleTipInfos = pair.Value.FindAll(delegate (TipInfo _t) { return _t.CheckCondition(); });

                if (eligibleTipInfos.Count <= 0)
                {
                    continue;
                }

                tipInfoLists.Add(eligibleTipInfos);
            }

            if (tipInfoLists.Count == 0)
            {
                return null;
            }

            // Two-stage draw: first a type, then a tip within it, each uniform because Range's
            // upper bound is exclusive. With 1 eligible tip of type A and 9 of type B, the A tip
            // has probability 1/2 and each B tip 1/18.
            List<TipInfo> hitTipInfo = tipInfoLists[UnityEngine.Random.Range(0, tipInfoLists.Count)];
            return hitTipInfo[UnityEngine.Random.Range(0, hitTipInfo.Count)];
        }

        //---Tower-------------------------------
        private Dictionary<string, TowerInfo> _towerList = new Dictionary<string, TowerInfo>();
        /// <summary>
        /// Pairs of area id and tower id in master order; used to map an area to its currently
        /// enabled tower.
        /// </summary>
        private List<Tuple<string, string>> _towerAreaList = new List<Tuple<string, string>>();
        /// <summary>
        /// 情報を設定する
        /// </summary>
        private void SetupTower(TowerMasterResponseData[] towers)
        {
            this._towerList.Clear();
            this._towerAreaList.Clear();
            if (towers == null)
            {
                return;
            }

            foreach (TowerMasterResponseData tower in towers)
            {
                this._towerList.Add(tower.tower_id, new TowerInfo(tower));
                // Both the id index and the area pairs are filled from the same row, so every
                // pair's tower id exists in _towerList.
                this._towerAreaList.Add(new Tuple<string, string>(tower.area_id, tower.tower_id));
            }
        }
        /// <summary>
        /// 情報を取得する
        /// </summary>
        public TowerInfo GetTowerInfo(string id)
        {
            TowerInfo info = null;
            if (!this._towerList.TryGetValue(id, out info))
            {
                // A miss logs a warning and returns null.
                Debug.LogWarning("Tower Not Found:" + id);
            }
            return info;
        }
        public string GetTowerIdByAreaId(string areaId)
        {
            // Returns the first tower in master order for this area whose IsEnablePeriod is true;
            // with none, the result is string.Empty, not null.
            for (int i = 0; i < this._towerAreaList.Count; ++i)
            {
                if (this._towerAreaList[i].Item1 == areaId)
                {
                    TowerInfo tower = GetTowerInfo(this._towerAreaList[i].Item2);
                    if (tower != null && tower.IsEnablePeriod)
                    {
                        return this._towerAreaList[i].Item2;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Collects towers whose IsTargetPeriod accepts the period type, in dictionary enumeration
        /// order; defaults to towers currently being challenged.
        /// </summary>
        public List<TowerInfo> GetTowersInPeriod(GameEnum.TowerPeriodType target =
            GameEnum.TowerPeriodType.CHALLENGING)
        {
            List<TowerInfo> towerInfos = new List<TowerInfo>();
            if (this._towerList == null)
            {
                return towerInfos;
            }
            foreach (TowerInfo info in this._towerList.Values)
            {
                if (info.IsTargetPeriod(target))
                {
                    towerInfos.Add(info);
                }
            }
            return towerInfos;
        }

        public bool ExistTowerInPeriod(GameEnum.TowerPeriodType target =
            GameEnum.TowerPeriodType.CHALLENGING)
        {
            // Same test as GetTowersInPeriod, but it stops at the first match instead of building
            // a list.
            if (this._towerList == null || this._towerList.Values.Count == 0)
            {
                return false;
            }
            foreach (TowerInfo info in this._towerList.Values)
            {
                if (info.IsTargetPeriod(target))
                {
                    return true;
                }
            }
            return false;
        }

        //---EndContent-------------------------------
        private Dictionary<string, EndContentInfo> _ecList = new Dictionary<string, EndContentInfo>();
        /// <summary>
        /// End-content missions keyed by ec_mission_id; GetEndContentMissions filters them by
        /// stage.
        /// </summary>
        private Dictionary<string, EndContentMissionInfo> _ecMissionList = new Dictionary<string, EndContentMissionInfo>();
        /// <summary>
        /// End-content stages keyed by ec_stage_id; GetEndContentStages filters them by end-content
        /// id.
        /// </summary>
        private Dictionary<string, EndContentStageInfo> _ecStageList = new Dictionary<string, EndContentStageInfo>();
        /// <summary>
        /// End-content stories keyed by ec_story_id.
        /// </summary>
        private Dictionary<string, EndContentStoryInfo> _ecStoryList = new Dictionary<string, EndContentStoryInfo>();
        /// <summary>
        /// 情報を設定する
        /// </summary>
        private void SetupEndContent(EcMasterResponseData[] ecs)
        {
            this._ecList.Clear();
            
            if (ecs == null)
            {
                return;
            }

            foreach (EcMasterResponseData ec in ecs)
            {
                // Keyed by ec_id; a repeated id throws.
                this._ecList.Add(ec.ec_id, new EndContentInfo(ec));
            }
        }

        public List<EndContentInfo> GetEndContents()
        {
            // Snapshot in dictionary enumeration order, not sorted.
            return new List<EndContentInfo>(this._ecList.Values);
        }

        public EndContentInfo GetEndContentInfo(string ecId)
        {
            EndContentInfo ec = null;
            // Returns null on a miss without logging.
            this._ecList.TryGetValue(ecId, out ec);

            return ec;
        }

        private void SetupEndContentMission(EcMissionMasterResponseData[] ecs)
        {
            this._ecMissionList.Clear();

            if (ecs == null)
            {
                return;
            }

            foreach (EcMissionMasterResponseData info in ecs)
            {
                // Keyed by ec_mission_id; a repeated id throws.
                this._ecMissionList.Add(info.ec_mission_id, new EndContentMissionInfo(info));
            }
        }

        private void SetupEndContentStage(EcStageMasterResponseData[] ecs)
        {
            this._ecStageList.Clear();

            if (ecs == null)
            {
                return;
            }

            foreach (EcStageMasterResponseData info in ecs)
            {
                // Keyed by ec_stage_id; a repeated id throws.
                this._ecStageList.Add(info.ec_stage_id, new EndContentStageInfo(info));
            }
        }

        private void SetupEndContentStory(EcStoryMasterResponseData[] ecs)
        {
            this._ecStoryList.Clear();

            if (ecs == null)
            {
                return;
            }

            foreach (EcStoryMasterResponseData info in ecs)
            {
                // Keyed by ec_story_id; a repeated id throws.
                this._ecStoryList.Add(info.ec_story_id, new EndContentStoryInfo(info));
            }
        }

        public EndContentStageInfo GetEndContentStageInfo(string ecStageId)
        {
            EndContentStageInfo stage = null;
            this._ecStageList.TryGetValue(ecStageId, out stage);
            return stage;
        }

        public EndContentMissionInfo GetEndContentMissionInfo(string ecMissionId)
        {
            EndContentMissionInfo mission = null;
            this._ecMissionList.TryGetValue(ecMissionId, out mission);
            return mission;
        }

        public List<EndContentStageInfo> GetEndContentStages(string ecId)
        {
            List<EndContentStageInfo> list = new List<EndContentStageInfo>();

            // Scans every stage for the given end-content id, then sorts the matches ascending by
            // sequence.
            foreach (EndContentStageInfo info in this._ecStageList.Values)
            {
                if (info.ecId == ecId)
                {
                    list.Add(info);
                }
            }

            list.Sort(delegate (EndContentStageInfo a, EndContentStageInfo b) { return a.sequence - b.sequence; });

            return list;
        }

        public List<EndContentMissionInfo> GetEndContentMissions(string ecStageId = null)
        {
            // A null or empty stage id returns every mission, unsorted, in dictionary enumeration
            // order.
            if (string.IsNullOrEmpty(ecStageId))
            {
                return new List<EndContentMissionInfo>(this._ecMissionList.Values);
            }

            List<EndContentMissionInfo> list = new List<EndContentMissionInfo>();

            foreach (EndContentMissionInfo info in this._ecMissionList.Values)
            {
                if (info.ecStageId == ecStageId)
                {
                    list.Add(info);
                }
            }

            // Matches for a specific stage are sorted ascending by sequence.
            list.Sort(delegate (EndContentMissionInfo a, EndContentMissionInfo b) { return a.sequence - b.sequence; });

            return list;
        }

        public EndContentStoryInfo GetEndContentStory(string ecStoryId)
        {
            EndContentStoryInfo story = null;
            this._ecStoryList.TryGetValue(ecStoryId, out story);
            return story;
        }

        public List<EndContentStoryInfo> GetEndContentStories()
        {
            // Always returns a new list, empty when there are no stories.
            if (this._ecStoryList == null || this._ecStoryList.Count == 0)
            {
                return new List<EndContentStoryInfo>();
            }
            return new List<EndContentStoryInfo>(this._ecStoryList.Values);
        }

        /// <summary>
        /// Training motions indexed by characterId, then trainingId, each leaf list kept in master
        /// order.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<TrainingMotionInfo>>> _trainingMotions = new Dictionary<string, Dictionary<string, List<TrainingMotionInfo>>>();
        private void SetupTrainingMotion(TrainingMotionMasterResponseData[] motions)
        {
            _trainingMotions.Clear();

            if (motions == null)
            {
                return;
            }

            foreach (TrainingMotionMasterResponseData info in motions)
            {
                TrainingMotionInfo motion = new TrainingMotionInfo(info);
                // When GetSafe yields null for the character, a new inner map is started; it is
                // registered by the write-back below.
                Dictionary<string, List<TrainingMotionInfo>> tempDict = _trainingMotions.GetSafe(motion.characterId);
                if (tempDict == null)
                {
                    tempDict = new Dictionary<string, List<TrainingMotionInfo>>();
                }

                List<TrainingMotionInfo> tempMotion = tempDict.GetSafe(motion.trainingId);
                if (tempMotion == null)
                {
                    tempMotion = new List<TrainingMotionInfo>();
                }

                tempMotion.Add(motion);

                // The leaf list and the inner map are written back on every row, registering new
                // ones and reassigning existing ones unchanged.
                tempDict[motion.trainingId] = tempMotion;

                _trainingMotions[motion.characterId] = tempDict;
            }
        }

        public List<TrainingMotionInfo> GetTrainingMotions(string characterId, string trainingId)
        {
            Dictionary<string, List<TrainingMotionInfo>> dict = _trainingMotions.GetSafe(characterId);

            // An unknown character gives null. A known character with an unknown training also
            // gives null, through the filter's null check.
            if (dict != null)
            {
                List<TrainingMotionInfo> ret = dict.GetSafe(trainingId);

                return FilterTrainingMotionCondition(ret);
            }

            return null;
        }

        private List<TrainingMotionInfo> FilterTrainingMotionCondition(List<TrainingMotionInfo> list)
        {
            if (list == null)
            {
                return null;
            }

            // FindAll returns a new list of motions whose conditions pass at call time; it may be
            // empty.
            return list.FindAll(t => DalnomexConditionUtility.CheckCondition(t.conditions));
        }

        private List<KeyItemInfo> _keyItems = new List<KeyItemInfo>();
        private void SetupKeyItem(KeyItemMasterResponseData[] keys)
        {
            _keyItems.Clear();

            // A null or empty array leaves the key item list empty.
            if (keys == null || keys.Length == 0)
            {
                return;
            }

            for (int i = 0; i < keys.Length; i++)
            {
                _keyItems.Add(new KeyItemInfo(keys[i]));
            }
        }

        public KeyItemInfo GetKeyItem(string keyId)
        {
            // Linear search that returns the first key item with this id, or null.
            return _keyItems.Find(item => item.keyItemId == keyId);
        }

        private List<VRKaraokeInfo> _vrKaraokes = new List<VRKaraokeInfo>();
        private void SetupVRKaraoke(VrKaraokeMasterResponseData[] karaokes)
        {
            _vrKaraokes.Clear();

            if (karaokes == null || karaokes.Length == 0)
            {
                return;
            }

            for (int i = 0; i < karaokes.Length; i++)
            {
                // Kept in master order.
                _vrKaraokes.Add(new VRKaraokeInfo(karaokes[i]));
            }
        }

        public List<VRKaraokeInfo> GetVRKaraokeList()
        {
            // Returns the stored list itself, not a copy, so callers share and can modify it.
            return this._vrKaraokes;
        }

        /// <summary>
        /// Holds one character's idle motions and picks the first one that matches a place type and
        /// VR flag.
        /// </summary>
        private class MypageIdleMotionList
        {
            public List<MypageIdleMotionInfo> list = new List<MypageIdleMotionInfo>();

            public MypageIdleMotionList() { }

            public void AddMotion(MypageIdleMotionInfo motion)
            {
                // List.Contains prevents adding a motion already present, so repeated
                // registrations of that motion are ignored.
                if (!list.Contains(motion))
                {
                    list.Add(motion);
                }
            }

            public MypageIdleMotionInfo GetMotion(GameEnum.MypagePlaceType type, bool vr = false)
            {
                if (list == null)
                {
                    return null;
                }

                for (int i = 0; i < list.Count; i++)
                {
                    MypageIdleMotionInfo tmp = list[i];
                    // Both the place type and the vr flag must match; the first such motion in
                    // insertion order is returned, and null if none matches.
                    if (tmp.placeType == type && tmp.vr == vr)
                    {
                        return tmp;
                    }
                }
                return null;
            }
        }

    }
}
