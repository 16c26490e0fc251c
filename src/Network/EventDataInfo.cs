/*
 * Turns one event response into the data the event screens use: exchange items, the distinct
 * materials they consume, box gacha state, score rewards and the promotion texts active at
 * construction time. The constructor builds these in a fixed order, because the material list is
 * gathered from the exchange list. Simple fields read the held record on each access, while the
 * term and the help ID lists are created on first read and cached. Derived checks then answer
 * whether any item can be exchanged and how much score the next reward still needs.
 */
namespace Network
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Dalnomex.Api;
    using GameEnum;

    public class EventDataInfo
    {
        private EventGetResponseDto               _dto              = null;
        private EventTermInfo                     _term             = null;
        private List<string>                      _howToPlayIds     = null;
        private List<string>                      _hintsAndTipsIds  = null;

        public EventDataInfo(EventGetResponseDto dto)
        {
            if (dto == null)
            {
                // A null response returns before any field is set, leaving every collection and
                // the held record null.
                return;
            }

            this._dto = dto;

            var tmpExchangeList = new List<ExchangeListInfo>();
            if (dto.exchange_list != null)
            {
                for (int i = 0; i < dto.exchange_list.Length; i++)
                {
                    tmpExchangeList.Add(new ExchangeListInfo(dto.exchange_list[i]));
                }
            }

            // exchangeList must be set before AlignMaterials runs, since that method enumerates
            // it.
            this.exchangeList = tmpExchangeList.AsReadOnly();

            this.materials = AlignMaterials();

            if (this._dto.box_gacha != null)
            {
                this.boxGachaInfo = new EventBoxGachaInfo(this._dto.box_gacha);
            }

            // Without a score section the score is 0 and scoreRewards stays an empty list.
            this.score = dto.score_reward == null ? 0 : dto.score_reward.score;
            this.scoreRewards = new List<EventScoreRewardInfo>();
            if (dto.score_reward != null && dto.score_reward.reward_list != null)
            {
                for (int i = 0; i < dto.score_reward.reward_list.Length; i++)
                {
                    this.scoreRewards.Add(new EventScoreRewardInfo(dto.score_reward.reward_list[i]));
                }
            }

            if (dto.promotion_texts != null)
            {
                promotionTexts = new List<string>();
                for (int i = 0; i < dto.promotion_texts.Length; i++)
                {
                    // Each text is filtered once against the current time here, so the list is not
                    // refreshed as time passes; promotionTexts stays null when the server sends
                    // none.
                    if (DalnomexDataManager.GetTimeInfo().IsTargetInside(dto.promotion_texts[i].start, dto.promotion_texts[i].end)) 
                    {
                        promotionTexts.Add(dto.promotion_texts[i].text);
                    }
                }
            }
            
            
        }

        public string                                eventId          { get { return this._dto.event_id; } }
        public EventType                             eventType        { get { return this._dto.event_type; } }
        public string                                name             { get { return this._dto.name; } }
        /// <summary>
        /// Built on first read and cached in _term.
        /// </summary>
        public EventTermInfo                         term             { get { return this._term ?? (this._term = new EventTermInfo(this._dto.term)); } }
        public string                                areaId           { get { return this._dto.area_id; } }
        public string                                logoId           { get { return this._dto.logo_resource_id; } }
        public string                                keyVisualId      { get { return this._dto.key_visual; } }
        public string[]                              keyVisualIds     { get { return this._dto.key_visuals; } }
        public string                                bgm              { get { return this._dto.bgm; } }
        public string                                backgroundId     { get { return this._dto.background; } }
        public string                                helpPath         { get { return this._dto.help_path; } }
        public ReadOnlyCollection<ExchangeListInfo>  exchangeList     { get; private set; }
        public ReadOnlyCollection<EventMaterialInfo> materials        { get; private set; }
        public EventBoxGachaInfo                     boxGachaInfo     { get; private set; }
        public int                                   score            { get; private set; }
        public List<EventScoreRewardInfo>            scoreRewards     { get; private set; }
        /// <summary>
        /// False when no box gacha was sent or its group ID is empty.
        /// </summary>
        public bool                                  enableBoxGachaInfo {
            get {
                return this.boxGachaInfo != null 
                    && !String.IsNullOrEmpty(this.boxGachaInfo.boxGachaGroupId);
            }
        }

        public List<string>                howToPlayIds
        {
            get
            {
                // The ID arrays are copied into new lists on first read and the same list is
                // returned afterwards, so changes made to it persist on this instance.
                return this._howToPlayIds
                    ?? (this._howToPlayIds = new List<string>(this._dto.how_to_ids));
            }
        }

        public List<string>                hintsAndTipsIds
        {
            get
            {
                return this._hintsAndTipsIds
                    ?? (this._hintsAndTipsIds = new List<string>(this._dto.hints_and_tips_ids));
            }
        }

        /// <summary>
        /// Reads the raw box_gacha record, unlike enableBoxGachaInfo, which goes through
        /// boxGachaInfo.
        /// </summary>
        public string                      boxGachaGroupId
        {
            get { return this._dto.box_gacha.box_gacha_group_id; }
        }

        public bool                        hasScoreRewards
        {
            get { 
                if (scoreRewards != null && scoreRewards.Count > 0) {
                    return true;
                }
                return false;
            }
        }

        public string                        eventMissionId
        {
            get { return this._dto.mission_event_id; }
        }

        public bool                         hasEventMission
        {
            get {
                if (String.IsNullOrEmpty(this.eventMissionId))
                {
                    return false;
                }
                return true;
            }
        }

        public List<string>                promotionTexts
        {
            get;
            private set;
        }

        /// <summary>
        /// Gathers one entry per exchange material ID across all exchange items; when an ID appears
        /// in several items, the stock from the last one visited replaces earlier ones.
        /// </summary>
        private ReadOnlyCollection<EventMaterialInfo> AlignMaterials() {
            var tmpMaterials = new Dictionary<string, EventMaterialInfo>();
            foreach (ExchangeListInfo exchange in this.exchangeList) {
                foreach (ExchangeListMaterialInfo material in exchange.materials) {
                    tmpMaterials[material.exchangeMaterialId] = new EventMaterialInfo(
                        material.exchangeMaterialId,
                        material.stock
                    );
                }
            }
            var tmpMaterialsList = new List<EventMaterialInfo>(tmpMaterials.Values);

            return tmpMaterialsList.AsReadOnly();
        }

        public bool isExchangeable
        {
            get {
                // True as soon as any single item passes ExchangeableItem; an empty exchange list
                // gives false.
                foreach (ExchangeListInfo exchange in this.exchangeList) {
                    if (ExchangeableItem(exchange)) {
                        return true;
                    }
                }

                return false;
            }
        }

        private bool ExchangeableItem(ExchangeListInfo item) {
            // Only a stock of exactly 0 rejects the item; an item with no materials then counts as
            // exchangeable.
            if (0 == item.stock) {
                return false;
            }

            foreach (ExchangeListMaterialInfo material in item.materials) {
                // Every material must have at least its required quantity in stock: stock 5
                // against quantity 5 passes, while 4 fails.
                if (material.stock < material.quantity) {
                    return false;
                }
            }

            return true;
        }

        public int GetShortageScore()
        {
            // Walks the rewards in list order and returns the gap to the first one above the
            // current score. With thresholds 100 and 300 and a score of 150 it returns 150; once
            // every threshold is reached, or with no rewards, it returns 0.
            for (int i = 0; i < this.scoreRewards.Count; i++)
            {
                if (this.scoreRewards[i].requiredScore > this.score)
                {
                    return this.scoreRewards[i].requiredScore - this.score;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Score reward entry built from either the event response or the quest-end result; both
    /// constructors copy the same three fields and convert the rewards through RewardHelper.
    /// </summary>
    public class EventScoreRewardInfo
    {
        public EventScoreRewardInfo(EventGetScoreRewardRewardListResponseData dto)
        {
            this.name          = dto.name;
            this.requiredScore = dto.required_score;
            this.rewards       = RewardHelper.GetRewardInfoList(dto.rewards);
        }

        public EventScoreRewardInfo(QuestEndScoreEventResultRewardListResponseData dto)
        {
            this.name          = dto.name;
            this.requiredScore = dto.required_score;
            this.rewards       = RewardHelper.GetRewardInfoList(dto.rewards);
        }

        public string           name          { get; private set; }
        public int              requiredScore { get; private set; }
        public List<RewardInfo> rewards       { get; private set; }
    }
}
