/*
 * Turns tower and event response DTOs into read-only view objects for tower periods, rankings and
 * stage scores. TowerInfo builds its reward, how-to-play and tab lists once in the constructor,
 * and answers period questions through the shared TimeInfo from DalnomexDataManager.
 * TowerStageScoreInfo assembles a stage's score, its top and latest winner lists, and an
 * EventScoreStageInfo. Each TowerWinnerInfo holds deck slots whose stat totals
 * TowerWinnerDeckSlotInfo computes at construction. Tower and event DTOs of similar shape go
 * through parallel constructors that mostly mirror each other.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnomex.Api;
using TalsaRa;

namespace Network {
	public class TowerInfo {
		/// <summary>
		/// These fallback tab thresholds are used when the master data lists no display tabs.
		/// </summary>
		private static readonly List<int> DEFAULT_TAB_LIST = new List<int>(){0, 1000, 2500, 5000, 10000, 15000, 20000, 30000, 40000, 50000};

		public TowerInfo(TowerMasterResponseData data){
			dto = data;
			rankRewards = new List<TowerRankRewardInfo>();
			rankTabs = new List<int>();
			howToPlayList = new List<Tuple<string, string>>();
			// Each optional array is skipped when null, which leaves its list empty.
			if(dto.rank_reward != null){
				for(int i=0; i<dto.rank_reward.Length; i++){
					rankRewards.Add(new TowerRankRewardInfo(data.rank_reward[i]));
				}
			}
			if(dto.how_to_play_list != null){
				for(int i=0; i<dto.how_to_play_list.Length; i++){
					// Each how-to-play entry becomes a pair of resource id (Item1) and subtitle
					// (Item2).
					howToPlayList.Add(new Tuple<string, string>(data.how_to_play_list[i].resource_id, data.how_to_play_list[i].sub_title));
				}
			}
			if(dto.display_tab_list != null){
				for(int i=0; i<dto.display_tab_list.Length; i++){
					rankTabs.Add(dto.display_tab_list[i].upper_limit);
				}
			}
			// With no tabs from the server, the static default list itself is assigned. Every
			// TowerInfo without tabs therefore shares that one list object.
			if(rankTabs.Count == 0){
				rankTabs = DEFAULT_TAB_LIST;
			}
		}
		private TowerMasterResponseData dto{ get; set; }

		public string towerId{ get { return dto.tower_id; } }
		public string areaId{ get { return dto.area_id; } }
		public GameEnum.TowerThresholdType thresholdType{ get { return dto.threshold_type; } }

		public ulong termStart{ get { return dto.term.start; } }
		public ulong termEnd{ get { return dto.term.end; } }	
		public ulong termClose{ get { return dto.term.close; } }

		public string helpPath{ get { return dto.help_path; } }

		public bool IsEnablePeriod{ //篭城期間でもなく、結果表示期間でもない篭攻期間の場合は表示しない
			get { return IsChallengingPeriod || IsShowResultPeriod; }
		}
		public bool IsChallengingPeriod{ //篭攻期間
			// Challenging runs from termStart up to but not including termEnd, and result display
			// runs from termEnd up to termClose. At exactly termEnd the tower switches from one to
			// the other, and a zero bound leaves that side open.
			get { return DalnomexDataManager.GetTimeInfo().IsTargetInside(termStart, termEnd); }
		}
		public bool IsShowResultPeriod{ //結果表示期間
			get { return DalnomexDataManager.GetTimeInfo().IsTargetInside(termEnd, termClose); }
		}
		public List<Tuple<string,string>> howToPlayList{ get; private set; }
		/// <summary>
		/// Holds the upper limit of each display tab, taken from the response or from the default
		/// list.
		/// </summary>
		public List<int> rankTabs{ get; private set; }
		public List<TowerRankRewardInfo> rankRewards{ get; private set; }
		public GameEnum.TowerDisplayType towerType{ get { return dto.display_type; } }

		/// <summary>
		/// Defaults to CHALLENGING. ENABLE matches IsEnablePeriod and DISABLE is its negation; any
		/// enum value not listed falls through to false.
		/// </summary>
		public bool IsTargetPeriod(GameEnum.TowerPeriodType target = GameEnum.TowerPeriodType.CHALLENGING){
			switch(target){
			case GameEnum.TowerPeriodType.ENABLE:
				return IsChallengingPeriod || IsShowResultPeriod;
			case GameEnum.TowerPeriodType.CHALLENGING:
				return IsChallengingPeriod;
			case GameEnum.TowerPeriodType.SHOW_RESULT:
				return IsShowResultPeriod;
			case GameEnum.TowerPeriodType.DISABLE:
				return !(IsChallengingPeriod || IsShowResultPeriod);
			}
			return false;
		}
	}

	public class TowerRankRewardInfo {
		/// <summary>
		/// Built from a label and rewards alone, so upperLimit and lowerLimit stay 0.
		/// </summary>
		public TowerRankRewardInfo( string rewardRange, RewardDto rewards ){
			this.name = rewardRange;
			this.rewards = rewards;
		}
		/// <summary>
		/// Copies the threshold bounds from the response, so data.threshold must be present.
		/// </summary>
		public TowerRankRewardInfo( TowerRankRewardResponseData data ){
			this.name = data.name;
			this.upperLimit = data.threshold.upper_limit;
			this.lowerLimit = data.threshold.lower_limit;
			this.rewards = data.rewards;
		}
		public string name{ get; private set; }
		public int upperLimit{ get; private set; }
		public int lowerLimit{ get; private set; }
		public RewardDto rewards{ get; private set; }
	}

	public class TowerRankInfo {
		public TowerRankInfo( TowerGetRankingListResponseData data ){
			this.dto = data;
			// The card wrapper is created once here and backs the leader card properties below.
			this.card = new UserCardInfo(dto.card);
		}
		private TowerGetRankingListResponseData dto{ get; set; }
		
		public string userId{ get { return dto.user_id; } }
		public string name{ get { return dto.name; } }
		public int ranking{ get { return dto.ranking; } }
		public int score{ get { return dto.score; } }
		public UserCardInfo card{ get; private set; }

		// リーダーカード (the card of the row)
		public string leaderCardId{ get { return card.cardId; } }
		public int leaderCardPhase{ get { return card.phase; } }
		public int leaderCardLevel{ get { return card.level; } }
	}

	public class TowerStageScoreInfo {
		public TowerStageScoreInfo( TowerGetStageScoreResponseDto data ){
			this.score = data.score;
			this.grade = data.grade;
			this.topList = new List<TowerWinnerInfo>();
			// top_list and latest_list are iterated without null checks, so both must be present
			// in the response.
			for( int i=0 ; i<data.top_list.Length ; ++i ){
				this.topList.Add( new TowerWinnerInfo( data.top_list[i] ) );
			}
			this.latestList = new List<TowerWinnerInfo>();
			for( int i=0 ; i<data.latest_list.Length ; ++i ){
				this.latestList.Add( new TowerWinnerInfo( data.latest_list[i] ) );
			}
			this.stageAddInfo = new EventScoreStageInfo( data.stage_info );
		}

		/// <summary>
		/// Same construction as the tower overload, fed from the event score response.
		/// </summary>
		public TowerStageScoreInfo( EventGetStageScoreResponseDto data ){
			this.score = data.score;
			this.grade = data.grade;
			this.topList = new List<TowerWinnerInfo>();
			for( int i=0 ; i<data.top_list.Length ; ++i ){
				this.topList.Add( new TowerWinnerInfo( data.top_list[i] ) );
			}
			this.latestList = new List<TowerWinnerInfo>();
			for( int i=0 ; i<data.latest_list.Length ; ++i ){
				this.latestList.Add( new TowerWinnerInfo( data.latest_list[i] ) );
			}
			this.stageAddInfo = new EventScoreStageInfo( data.stage_info );
		}

		public int score { get; private set; }
		
		public GameEnum.QuestStageGrade grade { get; private set; }

		public List<TowerWinnerInfo> topList { get; private set; }
		public List<TowerWinnerInfo> latestList { get; private set; }

		public EventScoreStageInfo stageAddInfo { get; private set; }
	}

	public class EventScoreStageInfo {
		/// <summary>
		/// Every list and both joined strings start empty, so consumers never see null collections,
		/// even when the stage has no boss.
		/// </summary>
		public EventScoreStageInfo( TowerGetStageScoreStageInfoResponseData dto ){
			this.stageName = dto.stage_name;
			this.bossWeakWeapon = new List<GameEnum.WeaponType>();
			this.bossSkills = new List<BossSkillInfo>();
			this.validInherene = string.Empty;
            this.useStateAbnormal = string.Empty;
            this.skillIconResouceIds = new List<string>();
			this.recommendCardIds = new List<string>();
			this.hasMasteringInfo = false;
			this.gradeRewards = new List<EventGradeRewardInfo>();
			// Only this tower overload reads skill_card_list; the event overload leaves
			// recommendCardIds empty.
			if(dto.skill_card_list != null){
				for(int i=0 ; i<dto.skill_card_list.Length ; ++i){
					this.recommendCardIds.Add( dto.skill_card_list[i] );
				}
			}
			// Boss name, attributes and icon are set only inside this block, and hasMasteringInfo
			// becomes true only here. Without a boss those properties keep their defaults, and
			// boss skills are not collected even if the response lists them.
			if( dto.boss != null ){
				this.bossName = dto.boss.name;
				this.bossAttr = dto.boss.attribute;
				this.bossWeakAttr = dto.boss.week_attribute;
				this.resourceIcon = dto.boss.resource_icon;
				this.hasMasteringInfo = true;
				if( dto.boss.weak_weapon_types != null ){
					for( int i=0 ; i<dto.boss.weak_weapon_types.Length ; ++i ){
						// Weak weapon types arrive as strings and are converted through
						// GameEnumExtend.Parse.
						bossWeakWeapon.Add(GameEnumExtend.Parse<GameEnum.WeaponType>(dto.boss.weak_weapon_types[i]));
					}
				}
				if( dto.boss_skill_list != null ){
					for( int i=0 ; i<dto.boss_skill_list.Length ; ++i ){
						bossSkills.Add(new BossSkillInfo( dto.boss_skill_list[i] ));
					}
				}
				if(dto.boss != null && dto.boss.valid_inherence_list != null && dto.boss.valid_inherence_list.Length > 0){
					// Joins the entries with single spaces, so {"a","b"} becomes "a b". An empty
					// or missing list leaves the empty string.
					this.validInherene = string.Join(" ", dto.boss.valid_inherence_list);
                }
                if (dto.boss != null && dto.boss.use_state_abnormal_list != null && dto.boss.use_state_abnormal_list.Length > 0)
                {
                    this.useStateAbnormal = string.Join(" ", dto.boss.use_state_abnormal_list);
                }
                if (dto.boss != null && dto.boss.skill_icon_resource_id_list != null)
                {
                    for (int i = 0; i < dto.boss.skill_icon_resource_id_list.Length; ++i)
                    {
                        this.skillIconResouceIds.Add(dto.boss.skill_icon_resource_id_list[i]);
                    }
                }
			}
			if(dto.grade_reward_list != null){
				for(int i=0; i<dto.grade_reward_list.Length; ++i){
					// Grade rewards are collected whether or not a boss is present.
					this.gradeRewards.Add(new EventGradeRewardInfo(dto.grade_reward_list[i].grade, dto.grade_reward_list[i].rewards));
				}
			}
		}

		/// <summary>
		/// Mirrors the tower overload for event stage data, apart from the recommended cards.
		/// </summary>
		public EventScoreStageInfo( EventGetStageScoreStageInfoResponseData dto ){
			this.stageName = dto.stage_name;
			this.bossWeakWeapon = new List<GameEnum.WeaponType>();
			this.bossSkills = new List<BossSkillInfo>();
			this.validInherene = string.Empty;
            this.useStateAbnormal = string.Empty;
            this.skillIconResouceIds = new List<string>();
			this.recommendCardIds = new List<string>();
			this.hasMasteringInfo = false;
			this.gradeRewards = new List<EventGradeRewardInfo>();
			if( dto.boss != null ){
				this.bossName = dto.boss.name;
				this.bossAttr = dto.boss.attribute;
				this.bossWeakAttr = dto.boss.week_attribute;
				this.resourceIcon = dto.boss.resource_icon;
				this.hasMasteringInfo = true;
				if( dto.boss.weak_weapon_types != null ){
					for( int i=0 ; i<dto.boss.weak_weapon_types.Length ; ++i ){
						bossWeakWeapon.Add(GameEnumExtend.Parse<GameEnum.WeaponType>(dto.boss.weak_weapon_types[i]));
					}
				}
				if( dto.boss_skill_list != null ){
					for( int i=0 ; i<dto.boss_skill_list.Length ; ++i ){
						bossSkills.Add(new BossSkillInfo( dto.boss_skill_list[i] ));
					}
				}
				if(dto.boss.valid_inherence_list != null && dto.boss.valid_inherence_list.Length > 0){
					this.validInherene = string.Join(" ", dto.boss.valid_inherence_list);
                }
                if (dto.boss != null && dto.boss.use_state_abnormal_list != null && dto.boss.use_state_abnormal_list.Length > 0)
                {
                    this.useStateAbnormal = string.Join(" ", dto.boss.use_state_abnormal_list);
                }

                if (dto.boss.skill_icon_resource_id_list != null)
                {
                    for (int i = 0; i < dto.boss.skill_icon_resource_id_list.Length; ++i)
                    {
                        this.skillIconResouceIds.Add(dto.boss.skill_icon_resource_id_list[i]);
                    }
                }
            }
            if (dto.grade_reward_list != null){
				for(int i=0; i<dto.grade_reward_list.Length; ++i){
					this.gradeRewards.Add(new EventGradeRewardInfo(dto.grade_reward_list[i].grade, dto.grade_reward_list[i].rewards));
				}
			}
		}

		public string stageName{ get; private set; }
		
		public string bossName{ get; private set; }
		public GameEnum.Attribute bossAttr{ get; private set; }
		public GameEnum.Attribute bossWeakAttr{ get; private set; }
		public string resourceIcon{ get; private set; }
		public List<GameEnum.WeaponType> bossWeakWeapon{ get; private set; }
        public List<string> skillIconResouceIds { get; private set; }
		public string validInherene{ get; private set; }
        public string useStateAbnormal { get; private set; }
		public List<BossSkillInfo> bossSkills{ get; private set; }
		public List<string> recommendCardIds { get; private set;}
		public bool hasMasteringInfo{ get; private set; }
		public List<EventGradeRewardInfo> gradeRewards{ get; private set; }
	}

	public class EventGradeRewardInfo {
		public EventGradeRewardInfo( GameEnum.QuestStageGrade grade, RewardDto rewards ){
			this.grade = grade;
			this.rewards = rewards;
		}
		
		public GameEnum.QuestStageGrade grade{ get; private set; }
		public RewardDto rewards{ get; private set; }
		
		private List<RewardInfo> _rewardList;
		/// <summary>
		/// Built from rewards through RewardHelper on first read and reused afterwards. If the
		/// helper returns null, it is called again on the next read.
		/// </summary>
		public List<RewardInfo> rewardList{
			get{
				if( _rewardList == null ){
					_rewardList = RewardHelper.GetRewardInfoList( rewards );
				}
				return _rewardList;
			}
		}
	}

	public class BossSkillInfo {
		/// <summary>
		/// Both overloads copy the same three fields, one from tower skill data and one from event
		/// skill data.
		/// </summary>
		public BossSkillInfo( TowerGetStageScoreStageInfoBossSkillListResponseData dto ){
			this.name = dto.name;
			this.description = dto.description;
			this.resourceId = dto.icon_resource_id;
		}
		public BossSkillInfo( EventGetStageScoreStageInfoBossSkillListResponseData dto ){
			this.name = dto.name;
			this.description = dto.description;
			this.resourceId = dto.icon_resource_id;
		}

		public string name{ get; private set; }
		public string resourceId{ get; private set; }
		public string description{ get; private set; }
	}

	public class TowerWinnerInfo {
		/// <summary>
		/// This tower top-list overload sets no rank, so rank stays 0. Both tower overloads fix
		/// isSupporter to false, while the event overloads take it from the response. Every
		/// overload iterates deck_cards without a null check.
		/// </summary>
		public TowerWinnerInfo( TowerGetStageScoreTopListResponseData dto ){
			this.userId = dto.user_id;
			this.score = dto.score;
			this.grade = dto.grade;
			this.userName = dto.name;
			this.deck = new List<TowerWinnerDeckSlotInfo>();
			for( int i=0; i<dto.deck_cards.Length; ++i ){
				this.deck.Add( new TowerWinnerDeckSlotInfo(dto.deck_cards[i] ) );
			}
			this.isSupporter = false;
			this.maxDamage = dto.max_boss_damage;
			this.turnCount = dto.turn;
			this.totalDamage = dto.total_damage;
		}
		public TowerWinnerInfo( TowerGetStageScoreLatestListResponseData dto ){
			this.userId = dto.user_id;
			this.score = dto.score;
			this.rank = dto.rank;
			this.grade = dto.grade;
			this.userName = dto.name;
			this.deck = new List<TowerWinnerDeckSlotInfo>();
			for( int i=0; i<dto.deck_cards.Length; ++i ){
				this.deck.Add( new TowerWinnerDeckSlotInfo(dto.deck_cards[i] ) );
			}
			this.isSupporter = false;
			this.maxDamage = dto.max_boss_damage;
			this.turnCount = dto.turn;
			this.totalDamage = dto.total_damage;
		}
		public TowerWinnerInfo( EventGetStageScoreTopListResponseData dto ){
			this.userId = dto.user_id;
			this.score = dto.score;
			this.rank = dto.rank;
			this.grade = dto.grade;
			this.userName = dto.name;
			this.deck = new List<TowerWinnerDeckSlotInfo>();
			for( int i=0; i<dto.deck_cards.Length; ++i ){
				this.deck.Add( new TowerWinnerDeckSlotInfo(dto.deck_cards[i] ) );
			}
			this.isSupporter = dto.is_supporter;
			this.maxDamage = dto.max_boss_damage;
			this.turnCount = dto.turn;
			this.totalDamage = dto.total_damage;
		}
		public TowerWinnerInfo( EventGetStageScoreLatestListResponseData dto ){
			this.userId = dto.user_id;
			this.score = dto.score;
			this.rank = dto.rank;
			this.grade = dto.grade;
			this.userName = dto.name;
			this.deck = new List<TowerWinnerDeckSlotInfo>();
			for( int i=0; i<dto.deck_cards.Length; ++i ){
				this.deck.Add( new TowerWinnerDeckSlotInfo(dto.deck_cards[i] ) );
			}
			this.isSupporter = dto.is_supporter;
			this.maxDamage = dto.max_boss_damage;
			this.turnCount = dto.turn;
			this.totalDamage = dto.total_damage;
		}

		public string userId{ get; private set; }
		public int score{ get; private set; }
		public int rank{ get; private set; }
		public GameEnum.QuestStageGrade grade{ get; private set; }
		public string userName{ get; private set; }
		public List<TowerWinnerDeckSlotInfo> deck{ get; private set; }
		public bool isSupporter{ get; private set; }
		public int maxDamage{ get; private set; }
		public int turnCount{ get; private set; }
		public int totalDamage{ get; private set; }

		public TowerWinnerCardInfo GetLeaderCardInfo(){
			// The leader is the main card of the first slot, or null for an empty deck.
			return ( deck.Count <= 0 )? null : deck[0].main;
		}

		/// <summary>
		/// In support format the last slot is the supporter and is shown at index 3. With three
		/// slots, indices 0 and 1 return their slots, index 2 returns null because that slot is the
		/// supporter, and index 3 returns deck[2]. Outside support format, any index past the end
		/// gives null.
		/// </summary>
		public TowerWinnerDeckSlotInfo GetMember( int index, bool supportFormat = false ){
			if( supportFormat ){
				if( index < 3 && index == deck.Count-1 ) return null;
				if( index == 3 ) return deck[deck.Count-1];
			}
			return ( deck.Count <= index )? null : deck[index];
		}
	}

	public class TowerWinnerDeckSlotInfo {
		/// <summary>
		/// deck.sub is iterated without a null check in every overload.
		/// </summary>
		public TowerWinnerDeckSlotInfo( TowerGetStageScoreTopListDeckCardsResponseData deck ){
			this.main = new TowerWinnerCardInfo( deck.main );
			this.sub = new List<TowerWinnerCardInfo>();
			for( int i=0 ; i<deck.sub.Length ; ++i ){ this.sub.Add( new TowerWinnerCardInfo( deck.sub[i] ) ); }
			this.abilities = new TowerWinnerSlotAbility( deck.abilities );
			// This call must come last, since it reads main and sub, which the lines above fill.
			_CulcSlotParameter();
		}
		public TowerWinnerDeckSlotInfo( TowerGetStageScoreLatestListDeckCardsResponseData deck ){
			this.main = new TowerWinnerCardInfo( deck.main );
			this.sub = new List<TowerWinnerCardInfo>();
			for( int i=0 ; i<deck.sub.Length ; ++i ){ this.sub.Add( new TowerWinnerCardInfo( deck.sub[i] ) ); }
			this.abilities = new TowerWinnerSlotAbility( deck.abilities );
			_CulcSlotParameter();
		}
		public TowerWinnerDeckSlotInfo( EventGetStageScoreTopListDeckCardsResponseData deck ){
			this.main = new TowerWinnerCardInfo( deck.main );
			this.sub = new List<TowerWinnerCardInfo>();
			for( int i=0 ; i<deck.sub.Length ; ++i ){ this.sub.Add( new TowerWinnerCardInfo( deck.sub[i] ) ); }
			this.abilities = new TowerWinnerSlotAbility( deck.abilities );
			_CulcSlotParameter();
		}
		public TowerWinnerDeckSlotInfo( EventGetStageScoreLatestListDeckCardsResponseData deck ){
			this.main = new TowerWinnerCardInfo( deck.main );
			this.sub = new List<TowerWinnerCardInfo>();
			for( int i=0 ; i<deck.sub.Length ; ++i ){ this.sub.Add( new TowerWinnerCardInfo( deck.sub[i] ) ); }
			this.abilities = new TowerWinnerSlotAbility( deck.abilities );
			_CulcSlotParameter();
		}
		public TowerWinnerCardInfo main{ get; private set; }
		public List<TowerWinnerCardInfo> sub{ get; private set; }
		public TowerWinnerSlotAbility abilities{ get; private set; }
		public ParameterInfo totalParams{ get; private set; }
		public ParameterInfo additionalParams{ get; private set; }
		/// <summary>
		/// Index 0 or below is the main card, and index n maps to sub[n-1]. With two sub cards, 2
		/// returns sub[1] and 3 returns null.
		/// </summary>
		public TowerWinnerCardInfo GetSlotCardInfo( int index ){
			if( index <= 0 ) return main;
			return ( sub.Count < index )? null : sub[index-1];
		}
		/// <summary>
		/// additionalParams starts from the main card's ability bonuses for all seven stats and
		/// adds only each sub card's health, attack and defense. totalParams adds that to the main
		/// card's base parameters. For example, main health 1000, ability health 50 and sub cards
		/// with 200 and 300 give additional 550 and total 1550, while speed gains nothing from sub
		/// cards.
		/// </summary>
		private void _CulcSlotParameter(){
			var ap = new ParameterInfo( main.abilityParams.health, main.abilityParams.attack, main.abilityParams.defense, main.abilityParams.speed, main.abilityParams.criticalRate, main.abilityParams.agility, main.abilityParams.accuracy );
			foreach( var sc in sub ){
				ap.SetHP( ap.health + sc.parameter.health );
				ap.SetAttack( ap.attack + sc.parameter.attack );
				ap.SetDefense( ap.defense + sc.parameter.defense );
			}
			this.additionalParams = new ParameterInfo( ap );
			this.totalParams = new ParameterInfo(
				main.parameter.health+additionalParams.health,
				main.parameter.attack+additionalParams.attack,
				main.parameter.defense+additionalParams.defense,
				main.parameter.speed+additionalParams.speed,
				main.parameter.criticalRate+additionalParams.criticalRate,
				main.parameter.agility+additionalParams.agility,
				main.parameter.accuracy+additionalParams.accuracy
			);
		}
	}
}
