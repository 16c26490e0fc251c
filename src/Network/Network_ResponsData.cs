/*
 * Wraps server response DTOs from Dalnomex.Api into game-side model objects for battle results,
 * billing lists, campaigns, cards, dresses, characters, charge bonuses and forced stories. Most
 * wrappers keep the DTO and read each field from it on every access, while constructors build
 * nested wrappers, lists and DressType dictionaries up front, often turning null arrays into empty
 * collections. Several getters call DalnomexDataManager for master, user or time data when they
 * are read, so those managers must be loaded before these properties are used. The battle-end
 * classes turn raw exp, intimacy and rank values into a level plus the pair returned by the
 * matching define table's GetLevelMinMax.
 */
using System.Collections.Generic;
using UnityEngine;

using TalsaRa;
using GameEnum;

using Dalnomex.Api;

namespace Network {
	//-----------------------------------------------
	// Network.BattleEndMemberInfo
	// バトル終了時のメンバー情報
	//-----------------------------------------------
	public class BattleEndMemberInfo {

		/// <summary>
		/// Quest-result constructor: finds the owned card by user_card_id, then builds card-level
		/// data for before and after from the card master's rarity and the card's current phase,
		/// and intimacy data from the server's values and levels. The card must be in the user
		/// data, because its masterCard is read right after the lookup.
		/// </summary>
		public BattleEndMemberInfo( QuestEndCardResponseData card , QuestEndCharacterResponseData character ) {
			isSupporter = false;
			this.card = DalnomexDataManager.GetUser().GetUserCard( card.user_card_id );
			this.characterId = character.character_id;
			this.expBefore = BattleEndExpInfo.CreateCardLevel( this.card.masterCard.rarity , card.exp.before , this.card.phase );
			this.expAfter  = BattleEndExpInfo.CreateCardLevel( this.card.masterCard.rarity , card.exp.after , this.card.phase );
			this.intimacyBefore = BattleEndExpInfo.CreateCharacterIntimacy( character.intimacy.before , character.intimacy.before_level );
			this.intimacyAfter = BattleEndExpInfo.CreateCharacterIntimacy( character.intimacy.after , character.intimacy.after_level );
		}

		/// <summary>
		/// Arena-result counterpart of the quest constructor, with the same steps and rules. Only
		/// the DTO types differ.
		/// </summary>
		public BattleEndMemberInfo( ArenaEndCardResponseData card , ArenaEndCharacterResponseData character ) {
			isSupporter = false;
			this.card = DalnomexDataManager.GetUser().GetUserCard( card.user_card_id );
			this.characterId = character.character_id;
			this.expBefore = BattleEndExpInfo.CreateCardLevel( this.card.masterCard.rarity , card.exp.before , this.card.phase );
			this.expAfter = BattleEndExpInfo.CreateCardLevel( this.card.masterCard.rarity , card.exp.after , this.card.phase );
			this.intimacyBefore = BattleEndExpInfo.CreateCharacterIntimacy( character.intimacy.before , character.intimacy.before_level );
			this.intimacyAfter = BattleEndExpInfo.CreateCharacterIntimacy( character.intimacy.after , character.intimacy.after_level );
		}

		/// <summary>
		/// Supporter constructor: takes the character from the supporter's main card master. No exp
		/// or intimacy data is built, so expBefore, expAfter, intimacyBefore and intimacyAfter stay
		/// null for supporters.
		/// </summary>
		public BattleEndMemberInfo( SupporterInfo supporter ) {
			isSupporter = true;
			this.characterId = supporter.mainCard.masterCard.characterId;
			this.card = supporter.mainCard;
		}

		public UserCardInfo card { get; private set; }
		public string characterId { get; private set; }

		/// <summary>
		/// True only after the supporter constructor. Callers should check it before reading the
		/// exp and intimacy properties, which are null in that case.
		/// </summary>
		public bool isSupporter { get; private set; }

		public BattleEndExpInfo expBefore { get; private set; }
		public BattleEndExpInfo expAfter { get; private set; }

		public BattleEndExpInfo intimacyBefore { get; private set; }
		public BattleEndExpInfo intimacyAfter { get; private set; }
	}

	//-----------------------------------------------
	// Network.BattleEndExpInfo
	// バトル終了時の経験値情報
	//-----------------------------------------------
	public class BattleEndExpInfo {

		public BattleEndExpInfo() { }

		/// <summary>
		/// current holds the raw value passed to a factory, level is taken from it or given, and
		/// start and end hold Item1 and Item2 of the GetLevelMinMax pair for the chosen level.
		/// </summary>
		public int level;
		public int current;
		public int start;
		public int end;

		/// <summary>
		/// Card level data: the level comes from CardExpDefine for this rarity. If it equals the
		/// cap in MAX_CARD_LEVEL[rarity][phase], the range of the level below is used instead.
		/// Example: cap 50 and GetLevel returns 50, so GetLevelMinMax is asked for 49; GetLevel
		/// returns 30, so it is asked for 30. rarity and phase index a jagged array, so values
		/// outside it throw IndexOutOfRangeException.
		/// </summary>
		public static BattleEndExpInfo CreateCardLevel( int rarity , int exp , int phase ) {
			BattleEndExpInfo exp_info = new BattleEndExpInfo();
			exp_info.current = exp;
			exp_info.level = CardExpDefine.GetLevel( rarity , exp );
			int max_level = GameDefine.MAX_CARD_LEVEL[rarity][phase];
			Tuple<int,int> min_max = CardExpDefine.GetLevelMinMax( rarity , exp_info.level != max_level ? exp_info.level : (exp_info.level - 1));
			exp_info.start = min_max.Item1;
			exp_info.end = min_max.Item2;
			return exp_info;
		}

		public static BattleEndExpInfo CreateCharacterIntimacy( int intimacy , int intimacyLevel = 0 ) {
			BattleEndExpInfo exp_info = new BattleEndExpInfo();
			exp_info.current = intimacy;
			// A positive intimacyLevel is used as given. Only 0 or a negative value makes the
			// level be derived from the raw intimacy. Example: (1200, 4) uses level 4 even if the
			// table would give another level for 1200, while (1200, 0) asks CharacterExpDefine.
			exp_info.level = intimacyLevel <= 0 ? CharacterExpDefine.GetLevel( intimacy) : intimacyLevel;
			Tuple<int,int> min_max = CharacterExpDefine.GetLevelMinMax( exp_info.level );
			exp_info.start = min_max.Item1;
			exp_info.end = min_max.Item2;
			return exp_info;
		}

		/// <summary>
		/// Rank data: the level comes straight from RankExpDefine with no cap adjustment, unlike
		/// CreateCardLevel.
		/// </summary>
		public static BattleEndExpInfo CreateUserRank( int rankExp ) {
			BattleEndExpInfo exp_info = new BattleEndExpInfo();
			exp_info.current = rankExp;
			exp_info.level = RankExpDefine.GetLevel( rankExp );
			Tuple<int,int> min_max = RankExpDefine.GetLevelMinMax( exp_info.level );
			exp_info.start = min_max.Item1;
			exp_info.end = min_max.Item2;
			return exp_info;
		}
	}

	//-----------------------------------------------
	// Network.BattleEndUserInfo
	// バトル終了時のプレイヤー情報
	//-----------------------------------------------
	public class BattleEndUserInfo {

		/// <summary>
		/// Builds rank data before and after the quest from the raw rank exp.
		/// </summary>
		public BattleEndUserInfo( QuestEndUserResponseData data ) {
			this.before = BattleEndExpInfo.CreateUserRank( data.exp.before );
			this.after  = BattleEndExpInfo.CreateUserRank( data.exp.after );
		}

		/// <summary>
		/// Arena counterpart of the quest constructor.
		/// </summary>
		public BattleEndUserInfo( ArenaEndUserResponseData data ) {
			this.before = BattleEndExpInfo.CreateUserRank( data.exp.before );
			this.after = BattleEndExpInfo.CreateUserRank( data.exp.after );
		}

		public BattleEndExpInfo before { get; private set; }
		public BattleEndExpInfo after { get; private set; }
	}

	//-----------------------------------------------
	// Network.BillingListInfo
	// 課金リスト情報
	//-----------------------------------------------
	public class BillingListInfo {
		private Dalnomex.Api.BillingListResponseDto dto;		// 課金リスト情報
		/// <summary>
		/// Built once in the constructor and never null afterwards.
		/// </summary>
		private System.Collections.Generic.List<BillingInfo> _billingInfoList;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BillingListInfo( Dalnomex.Api.BillingListResponseDto dto ) {
			this.dto = dto;

			// A null purchase_data gives an empty list, so BillingListInfoList never hands back
			// null.
			if( dto.purchase_data != null ) {
				_billingInfoList = new System.Collections.Generic.List<BillingInfo>( dto.purchase_data.Length );
				foreach( var item in dto.purchase_data ) {
					_billingInfoList.Add( new BillingInfo( item ) );
				}
			}
			else {
				_billingInfoList = new System.Collections.Generic.List<BillingInfo>(0);
			}
		}

		/// <summary>
		/// 課金リスト情報をリードオンリーにした配列情報
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<BillingInfo> BillingListInfoList{
			// AsReadOnly makes a new read-only wrapper over the same list on each call. Callers
			// cannot add or remove entries, but they get the same BillingInfo objects.
			get{ return this._billingInfoList.AsReadOnly(); }
		}

		/// <summary>
		/// 課金リストのアイテム情報
		/// </summary>
		public class BillingInfo {
			/// <summary>
			/// Every property below reads from this DTO on each access, so nothing is copied at
			/// construction.
			/// </summary>
			private Dalnomex.Api.BillingListResponseData _dto;
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public BillingInfo( Dalnomex.Api.BillingListResponseData dto  ) {
				_dto = dto;
			}
			/// <summary>
			/// プロダクトID
			/// </summary>
			public string product_id{ get{ return _dto.product_id; } }
			/// <summary>
			/// 課金の種類
			/// </summary>
			public int type{ get{ return _dto.type; } }
			/// <summary>
			/// 配置の種類
			/// </summary>
			public BillingListSetResponseData set_id{ get{ return _dto.set_id; } }
			/// <summary>
			/// 金額
			/// </summary>
			public int item_price{ get{ return _dto.item_price; } }
			/// <summary>
			/// アイテム名
			/// </summary>
			public string item_name{ get{ return _dto.item_name; } }
			/// <summary>
			/// 購入数
			/// </summary>
			public int quantity{ get{ return _dto.quantity; } }
			/// <summary>
			/// ボーナス
			/// </summary>
			public int bonus{ get{ return _dto.bonus; } }
			/// <summary>
			/// 獲得数
			/// </summary>
			public int total{ get{ return _dto.total; } }
			/// <summary>
			/// 説明文
			/// </summary>
			public string description{ get{ return _dto.description; } }
			/// <summary>
			/// 開始日時
			/// </summary>
			public string start_time{ get{ return _dto.start_time; } }
			/// <summary>
			/// 終了日時
			/// </summary>
			public string end_time{ get{ return _dto.end_time; } }
			/// <summary>
			/// 制限
			/// </summary>
			public string buy_limit{ get{ return _dto.buy_limit; } }
		}
	}

	//-----------------------------------------------
	// Network.CampaignInfo
	// キャンペーンのデータ
	//-----------------------------------------------
	public class CampaignInfo {

		/// <summary>
		/// キャンペーンのデータ
		/// </summary>
		public CampaignInfo( CampaignMasterResponseData data ) {
			// values and ignoreAreaIds are always created here, so both are non-null even when the
			// DTO arrays are missing.
			this.data = data;

			values = new List<CampaignValueInfo>();
			ignoreAreaIds = new Dictionary<string , bool>();

			if( data.values != null ) {
				foreach( var value in data.values ) {
					this.values.Add( new CampaignValueInfo( value ) );
				}
			}
			if( data.ignore_area != null ) {
				foreach( var area_id in data.ignore_area ) {
					// Only the keys are used, through ContainsKey in CheckCondition, and the false
					// value is never read. A repeated area id in ignore_area makes Dictionary.Add
					// throw ArgumentException.
					this.ignoreAreaIds.Add( area_id , false );
				}
			}

		}

		private CampaignMasterResponseData data{ get; set; }

		/// <summary>
		/// id
		/// </summary>
		public string id{
			get{ return data.campaign_id; }
		}

		/// <summary>
		/// 開始日時
		/// </summary>
		public ulong start{
			// start and end are raw ulong times from the DTO, handed to the time info's
			// IsTargetInside in CheckCondition.
			get{ return data.start; }
		}

		/// <summary>
		/// 終了日時
		/// </summary>
		public ulong end{
			get{ return data.end; }
		}

		/// <summary>
		/// キャンペーンの効力データ
		/// </summary>
		public List<CampaignValueInfo> values{ get; private set;}

		/// <summary>
		/// キャンペーン適応除外エリアのリスト
		/// </summary>
		private Dictionary<string,bool> ignoreAreaIds{ get; set; }


		/// <summary>
		/// キャンペーンが適応されているか
		/// </summary>
		/// <param name="areaId">エリアID</param>
		public bool CheckCondition( string areaId = null ) {
			// Checks the time window first: outside it the result is false whatever area is given.
			bool ret = DalnomexDataManager.GetTimeInfo().IsTargetInside( this.start , this.end );
			if( ret == false ) {
				return false;
			}
			// A null or empty areaId skips the exclusion check, so the window alone decides.
			// Example: the campaign excludes "A1", so during the window CheckCondition("A1") is
			// false and CheckCondition() is true.
			if( !string.IsNullOrEmpty( areaId ) && ignoreAreaIds.ContainsKey(areaId) ) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// 指定した種類のキャンペーンデータが存在するか
		/// </summary>
		/// <returns>The type.</returns>
		/// <param name="type">Type.</param>
		public bool HasType( CampaignType type ) {
			// Scans values in order and is true as soon as one entry has the requested
			// CampaignType. An empty list gives false.
			return values.Exists( (dto)=>{ return dto.type == type; } );
		}
	}


	//-----------------------------------------------
	// Network.CampaignValueInfo
	// キャンペーン効力情報
	//-----------------------------------------------
	public class CampaignValueInfo {

		public CampaignValueInfo( CampaignValuesResponseData data ) {
			this.data = data;

			// targetReward stays null when the DTO has no target_reward, so callers must check it
			// before use.
			if( data.target_reward != null ) {
				this.targetReward = new CampaignTargetInfo( data.target_reward );
			}
		}

		private CampaignValuesResponseData data{ get; set; }

		public CampaignTargetInfo targetReward{ get; private set; }

		public CampaignType type{
			get{ return data.campaign_type; }
		}

		/// <summary>
		/// The raw magnification from the DTO, with no scaling applied here.
		/// </summary>
		public int magnification{
			get{ return data.magnification; }
		}
	}

	//-----------------------------------------------
	// Network.CampaignTargetInfo
	// キャンペーン対象情報
	//-----------------------------------------------
	public class CampaignTargetInfo {

		public CampaignTargetInfo( CampaignValuesTargetRewardResponseData data ){
			this.data = data;

			if( data.target_type != null ) {
				// A present target_type string is parsed into CampaignRewardTargetType with the
				// Parse extension, and a null one falls back to all.
				this.targetType = data.target_type.Parse<CampaignRewardTargetType>();
			}
			else {
				this.targetType = CampaignRewardTargetType.all;
			}
		}

		private CampaignValuesTargetRewardResponseData data{ get; set; }

		/// <summary>
		/// ターゲットの種別
		/// null:制限なし
		/// "item":item_idで指定したアイテムを獲得したときに有効
		/// </summary>
		public CampaignRewardTargetType targetType{ get; private set; }

		/// <summary>
		/// アイテムID
		/// </summary>
		public string itemId{
			// Read from the DTO on each access. Its meaning depends on targetType.
			get{ return data.item_id; }
		}
	}

	//-----------------------------------------------
	// Network.CardEvolutionInfo
	// カード進化情報
	//-----------------------------------------------
	public class CardEvolutionInfo {

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CardEvolutionInfo( CardEvolutionMasterResponseData data ) {
			// Holds the master evolution row. Every property reads from it.
			this.data = data;
		}

		private CardEvolutionMasterResponseData data;

		public string cardEvolutionId{
			get{ return data.card_evolution_id; }
		}

		public string cardId{
			get{ return data.card_id; }
		}

		public string nextCardId{
			get{ return data.next_card_id; }
		}

		public ConsumptionDto consumptions{
			get{ return data.consumptions; }
		}

		/// <summary>
		/// The phase a card must be in to evolve, taken from need_phase.
		/// </summary>
		public int phase{
			get{ return data.need_phase; }
		}

		public int nextCardPhase{
			get{ return data.next_phase; }
		}

		/// <summary>
		/// 進化可能かチェック
		/// </summary>
		/// <param name="userCard"></param>
		/// <returns></returns>
		public bool CanEvolution( UserCardInfo userCard = null ){
			// With no card given, the user's card is looked up with this row's cardId.
			if( userCard == null ){
				userCard = DalnomexDataManager.GetUser().GetUserCard( cardId );
			}
			// All three must hold: a card was found, its phase equals need_phase, and its cardId
			// matches this row. Passing a card of another id therefore gives false.
			return ( userCard != null && userCard.phase == phase && userCard.cardId.Equals(cardId) );
		}
	}

	//-----------------------------------------------
	// Network.CardInfo
	// カード情報
	//-----------------------------------------------
	public class CardInfo {

		/// <summary>
		/// Builds the dress and skill wrappers up front and always creates the inherence list. A
		/// null inherences array leaves that list empty, and CardDressInfo handles a null dresses
		/// array itself.
		/// </summary>
		public CardInfo( CardMasterResponseData dto ) {
			this.dto = dto;

			this.dresses = new CardDressInfo( dto.dresses );
			this.skills = new SkillsInfo( dto.skills );
			this.inherences = new List<CardInherenceInfo>();
			if( dto.inherences != null ) { foreach( CardInherencesResponseData data in dto.inherences ) { this.inherences.Add( new CardInherenceInfo( data ) ); } }

		}

		private CardMasterResponseData dto{ get; set; }

		public string cardId{ get {return dto.card_id; } }

		public string name{ get {return dto.name; } }

		public string description{ get { return dto.description; } }

		public string characterId{ get { return dto.character_id; } }

		public string parameterId{ get { return dto.card_parameter_id; } }

		/// <summary>
		/// 開始日時
		/// </summary>
		public ulong start {
			get{ return dto.start; }
		}
		
		/// <summary>
		/// Cache for the character getter, filled on first access.
		/// </summary>
		private CharacterInfo _character{ get; set; }

		/// <summary>
		/// キャラクター情報
		/// </summary>
		public CharacterInfo character{
			get{
				// The master is looked up only while the cache is null. If the lookup returns
				// null, later reads try again.
				if( _character == null ){
					_character = DalnomexDataManager.GetMaster().GetCharacterInfo( characterId );
				}
				return _character;
			}
		}

		public CardDressInfo dresses{ get; private set;}

		public Attribute attribute{ get {return dto.attribute; } }

		public CardType cardType{ get {return dto.card_type; } }

		public int rarity{ get {return dto.rarity; } }

		/// <summary>
		/// [EC]カードなら true
		/// </summary>
		public bool isEndContentCard{ get{ return dto.is_ec_card; } }

		public SkillsInfo skills{ get; private set; }

		public List<CardInherenceInfo> inherences{ get; private set; }

		/// <summary>
		/// カード素材ID
		/// </summary>
		public string material{ get { return dto.material; } }

		/// <summary>
		/// ソート順
		/// </summary>
		public int sequence{
			get{ return dto.sequence; }
		}

		private CardSortKey _sortKey{ get; set; }

		/// <summary>
		/// カードソートキー
		/// </summary>
		public CardSortKey sortKey{
			get{ 
				// Created on first read from this card and reused after that.
				if( _sortKey == null ){ _sortKey = new CardSortKey( this ); }
				return _sortKey;
			}
		}

		/// <summary>
		/// 売却ポイント
		/// </summary>
		public int sellPoint{
			get{ return dto.sell_point; }
		}

		/// <summary>
		/// 武器リソースID
		/// </summary>
		public string weaponResourceId{
			get{ return dto.weapon_resource_id; }
		}

		/// <summary>
		/// 初期パラメータ
		/// </summary>
		public ParameterInfo GetParameter( int level ) {
			// A card with no master parameter curve gets a default MasterParameterInfo. Health,
			// attack and defense are scaled by Calc for the level, speed is the initial value
			// unchanged, and critical, agility and accuracy are fixed constants.
			MasterParameterInfo param = DalnomexDataManager.GetMaster().GetCardParameter( this );
			if( param == null ) {	param = new MasterParameterInfo(); }
			return new ParameterInfo(
				param.Calc( level , this.dto.initial_parameter.health ),
				param.Calc( level , this.dto.initial_parameter.attack ),
				param.Calc( level , this.dto.initial_parameter.defense ),
				this.dto.initial_parameter.speed,
				Game.BattleDefine.BattleParameter.CRITICAL_HIT_PROBABILITY,
				GameDefine.DEFAULT_AGILITY,
				GameDefine.DEFAULT_ACCURACY
			);
		}

		/// <summary>
		/// 所持する特性リストを取得する
		/// </summary>
		/// <param name="phase">フェイズ</param>
		/// <returns></returns>
		public List<InherenceInfo> GetInherences( int phase = 0 ) {
			// Normalizes phase: a negative value becomes 2 and a value above 2 becomes 0. Example:
			// -1 returns entries with phase up to 2, 1 returns phases 0 and 1, and 5 returns only
			// phase-0 entries.
			if( phase < 0 ) {							// 指定なし
				phase = 2;
			}
			else if( 2 < phase ) {	// 範囲外
				phase = 0;
			}

			List<InherenceInfo> ret = new List<InherenceInfo>();
			foreach( CardInherenceInfo card in this.inherences ) {
				if( phase >= card.phase ) {
					// Inherences keep the order of the master card's list. Each entry is resolved
					// from the master by its id.
					ret.Add( DalnomexDataManager.GetMaster().GetInherence( card.id ));
				}
			}

			return ret;
		}
	}

	//-----------------------------------------------
	// Network.CardDressInfo
	// カードの衣装情報
	//-----------------------------------------------
	public class CardDressInfo {

		/// <summary>
		/// Maps each dress_type, parsed into DressType, to its dress_id. Two entries of the same
		/// type make Dictionary.Add throw. A null array leaves the map empty.
		/// </summary>
		public CardDressInfo( CardDressesResponseData[] dto ) {
			this.dto = dto;

			this._dresses = new Dictionary<DressType, string>();
			if( dto != null ) {
				foreach( var item in dto ){
					var dress_type = item.dress_type.Parse<DressType>();
					this._dresses.Add( dress_type , item.dress_id );
				}
			}
		}

		private CardDressesResponseData[] dto{ get; set; }

		/// <summary>
		/// 耳を隠すべきかどうか
		/// エフェクト表示中に使用
		/// </summary>
		public bool hideEar{
			// Asks the master for every dress on each read, with no caching. The result is true if
			// any found dress hides ears, and dresses missing from the master are ignored.
			get{
				foreach( string dressId in _dresses.Values ){
					Network.DressInfo info = DalnomexDataManager .GetMaster().GetDressInfo( dressId );
					if( info != null && info.hideEar ){
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// しっぽを隠すべきかどうか
		/// エフェクト表示中に使用
		/// </summary>
		public bool hideTail{
			// Same scan as hideEar, but for the tail flag.
			get{
				foreach( string dressId in _dresses.Values ){
					Network.DressInfo info = DalnomexDataManager .GetMaster().GetDressInfo( dressId );
					if( info != null && info.hideTail ){
						return true;
					}
				}
				return false;
			}
		}

		private Dictionary<DressType,string> _dresses;

		/// <summary>
		/// [DressType]からdress_idを取得
		/// </summary>
		/// <returns>The dress identifier.</returns>
		/// <param name="dressType">Dress type.</param>
		public string GetDressId( DressType dressType ){
			string dressId = null;
			// TryGetValue leaves dressId null when the type is absent, so callers get null rather
			// than an exception.
			_dresses.TryGetValue( dressType, out dressId );
			return dressId;
		}

		/// <summary>
		/// [DressType]からdressを取得
		/// </summary>
		/// <returns>The dress.</returns>
		/// <param name="dressType">Dress type.</param>
		public string GetResourceId( DressType dressType ){

			// Returns an empty string when there is no dress for the type, its id is empty, or the
			// master has no entry. Otherwise it returns the master's resourceId.
			var dressId = GetDressId( dressType );
			if( string.IsNullOrEmpty( dressId ) ){
				return string.Empty;
			}
			var info = DalnomexDataManager.GetMaster().GetDressInfo( dressId );

			return info == null ? string.Empty : info.resourceId;
		}

		/// <summary>
		/// 表示に必要な衣装のリソースID（リソースID）のリスト
		/// </summary>
		public List<string> GetResourceIdList() {

			var resourceIdList = new List<string>();

			// Walks DRESS_TYPES, not the dictionary, so the output order follows that list. A type
			// held here but absent from DRESS_TYPES is skipped.
			foreach( var dressType in GameEnumExtend.DRESS_TYPES.Value ){

				string dressId;
				if( !_dresses.TryGetValue( dressType , out dressId ) || string.IsNullOrEmpty( dressId ) ){
					continue;
				}
				
				var info = DalnomexDataManager.GetMaster().GetDressInfo( dressId );
				// Entries with no master info or an empty resourceId are skipped, so the list can
				// be shorter than the number of dresses.
				if( info == null || string.IsNullOrEmpty( info.resourceId ) ){
					continue;
				}
				resourceIdList.Add( info.resourceId );
			}

			return resourceIdList;
		}

		/// <summary>
		/// 衣装URL生成用のリソースIDのリスト
		/// </summary>
		/// <returns>The dress identifier list.</returns>
		public List<string> GetDressIdList() {

			var resourceIdList = new List<string>();

			// Same DRESS_TYPES order as GetResourceIdList, but it collects dress ids without
			// asking the master.
			foreach( var dressType in GameEnumExtend.DRESS_TYPES.Value ){

				string dressId;
				if( !_dresses.TryGetValue( dressType , out dressId ) || string.IsNullOrEmpty( dressId ) ){
					continue;
				}

				resourceIdList.Add( dressId );
			}

			return resourceIdList;
		}

	}

	//-----------------------------------------------
	// Network.CardInherenceInfo
	// カードが持つ虎武器特性の情報
	//-----------------------------------------------
	public class CardInherenceInfo {

		/// <summary>
		/// Copies the inherence id and the phase from which it applies. GetInherences compares this
		/// phase with the requested one.
		/// </summary>
		public CardInherenceInfo( CardInherencesResponseData data ) {
			this.id = data.inherence_id;
			this.phase = data.phase;
		}

		/// <summary>
		/// 特性ID
		/// </summary>
		public string id { get; private set; }

		/// <summary>
		/// フェイズ
		/// </summary>
		public int phase { get; private set; }
	}

	//-----------------------------------------------
	// Network.CardMaterialInfo
	// 素材のデータ
	//-----------------------------------------------
	public class CardMaterialInfo {

		/// <summary>
		/// Keys phaseConsumption by array index. Example: three phase entries give keys 0, 1 and 2.
		/// A null phase array leaves the dictionary empty.
		/// </summary>
		public CardMaterialInfo( CardMaterialMasterResponseData data ) {
			this.data = data;

			this.phaseConsumption = new Dictionary<int, ConsumptionDto>();
			if( data.phase != null ) {
				for( int i = 0; i < data.phase.Length; i++ ) {
					this.phaseConsumption.Add( i , data.phase[i].consumptions );
				}
			}
		}

		private CardMaterialMasterResponseData data{ get; set; }

		/// <summary>
		/// フェイズごとの消費情報
		/// </summary>
		public Dictionary<int,ConsumptionDto> phaseConsumption;

		/// <summary>
		/// ID
		/// </summary>
		public string materialId{
			get{ return data.card_material_id; }
		}
		
		/// <summary>
		/// カード素材名
		/// </summary>
		public string name{
			get{ return data.name; }
		}
	}

	//-----------------------------------------------
	// Network.CharacterInfo
	// キャラクター情報
	//-----------------------------------------------
	public class CharacterInfo {
		/// <summary>
		/// Builds the name, profile and dress wrappers up front. The profile constructor in turn
		/// wraps the birthday, measurements and personality children of dto.profile.
		/// </summary>
		public CharacterInfo( CharacterMasterResponseData dto ) {
			this.dto = dto;

			this.name = new CharacterNameInfo( dto.name );
			this.profile = new CharacterProfileInfo( dto.profile );
			this.dresses = new CharacterDressesInfo( dto.dresses );
		}
		
		public CharacterMasterResponseData dto { get; private set; }
		
		public string characterId { get { return dto.character_id; } }
		
		public CharacterNameInfo name { get; private set; }
		
		public Team team { get { return dto.team; } }
		
		public string description { get { return dto.description; } }
		
		public string cv { get { return dto.cv; } }
		
		public CharacterProfileInfo profile { get; private set; }
		
		public PersonalityType personalityType { get { return dto.personality_type; } }
		
		public WeaponType weaponType { get { return dto.weapon_type; } }
		
		public int sequence { get { return dto.sequence; } }
		
		public string characterSetId { get { return dto.character_set_id; } }
		
		public CharacterDressesInfo dresses { get; private set; } 

		/// <summary>
		/// Appends "_00" to the character id, for example "c001" becomes "c001_00".
		/// </summary>
		public string assetId { get { return dto.character_id+"_00"; } }


	}

	//-----------------------------------------------
	// Network.CharacterNameInfo
	//-----------------------------------------------
	public class CharacterNameInfo {
		public CharacterNameInfo( CharacterNameResponseData dto ) {
			this.dto = dto;
		}

		private CharacterNameResponseData dto { get; set; }

		public string ja {
			get { return this.dto.ja; }
		}

		public string en {
			get { return this.dto.en; }
		}
	}

	//-----------------------------------------------
	// Network.CharacterProfileInfo
	//-----------------------------------------------
	public class CharacterProfileInfo {
		public CharacterProfileInfo( CharacterProfileResponseData dto ) {
			this.dto = dto;

			// Child wrappers are created once here. The scalar fields below read from the DTO on
			// each access.
			this.birthday = new CharacterBirthdayInfo( dto.birthday );
			this.measurements = new CharacterProfileMeasurementInfo( dto.measurements );
			this.personality = new CharacterProfilePersonalityInfo( dto.personality );
		}

		private CharacterProfileResponseData dto { get; set; }

		public int age {
			get { return this.dto.age; }
		}

		public Constellation constellation {
			get { return this.dto.constellation; }
		}

		public CharacterBirthdayInfo birthday { get; private set; }

		public BloodType bloodType {
			get { return this.dto.blood_type; }
		}

		public CharacterProfileMeasurementInfo measurements { get; private set; }

		public CharacterProfilePersonalityInfo personality { get; private set; }
	}

	//-----------------------------------------------
	// Network.CharacterBirthdayInfo
	//-----------------------------------------------
	public class CharacterBirthdayInfo {
		public CharacterBirthdayInfo( CharacterProfileBirthdayResponseData dto ) {
			this.dto = dto;
		}

		private CharacterProfileBirthdayResponseData dto { get; set; }

		public int month {
			get { return this.dto.month; }
		}
		
		public int day {
			get { return this.dto.day; }
		}

		public bool isBirthday {
			get {
				// Converts the game's current time to JST to get the year used for the birthday.
				System.DateTime jst = TalsaRa.TimeUtility.ConvertUnixToJST( DalnomexDataManager.GetTimeInfo().Now );
				// February 29 in a non-leap year returns false. Without this check, the DateTime
				// constructor below would throw ArgumentOutOfRangeException.
				if( month == 2 && day == 29 && !System.DateTime.IsLeapYear( jst.Year ) ) {
					return false;
				}
				// Builds this year's birthday at DAILY_CHECK_HOUR, and the time info's
				// IsTodayOnGame decides whether that falls on the current game day.
				var dayOfToday = new System.DateTime( jst.Year , month , day , GameDefine.DAILY_CHECK_HOUR , 0 , 0 );
				return DalnomexDataManager.GetTimeInfo().IsTodayOnGame( dayOfToday );
			}
		}

	}

	//-----------------------------------------------
	// Network.CharacterProfileMeasurementInfo
	//-----------------------------------------------
	public class CharacterProfileMeasurementInfo {
		public CharacterProfileMeasurementInfo( CharacterProfileMeasurementsResponseData dto ) {
			this.dto = dto;
		}

		private CharacterProfileMeasurementsResponseData dto { get; set; }

		public int height {
			get { return this.dto.height; }
		}

		public int weight {
			get { return this.dto.weight; }
		}

		public int bust {
			get { return this.dto.bust; }
		}

		public int waist {
			get { return this.dto.waist; }
		}

		public int hip {
			get { return this.dto.hip; }
		}
	}

	//-----------------------------------------------
	// Network.CharacterProfilePersonalityInfo
	//-----------------------------------------------
	public class CharacterProfilePersonalityInfo {
		public CharacterProfilePersonalityInfo( CharacterProfilePersonalityResponseData dto ) {
			this.dto = dto;
		}

		private CharacterProfilePersonalityResponseData dto { get; set; }

		public string club {
			get { return this.dto.club; }
		}

		public string hobby {
			get { return this.dto.hobby; }
		}

		public string specialty {
			get { return this.dto.specialty; }
		}

		public string favorite {
			get { return this.dto.favorite; }
		}

		public string bad {
			get { return this.dto.bad; }
		}
	}

	//-----------------------------------------------
	// Network.CharacterDressesInfo
	// キャラクターの衣装情報
	//-----------------------------------------------
	public class CharacterDressesInfo {

		/// <summary>
		/// Builds the same DressType map as CardDressInfo, with the same duplicate and null rules,
		/// but does not keep the DTO.
		/// </summary>
		public CharacterDressesInfo( CharacterDressesResponseData[] dto ) {
			this._dresses = new Dictionary<DressType, string>();
			if( dto != null ) {
				foreach( var item in dto ){
					var dress_type = item.dress_type.Parse<DressType>();
					this._dresses.Add( dress_type , item.dress_id );
				}
			}
		}

		/// <summary>
		/// 耳を隠すべきかどうか
		/// エフェクト表示中に使用
		/// </summary>
		public bool hideEar{
			get{
				// Makes a fresh master lookup for each dress on every read, and is true if any
				// found dress hides ears.
				foreach( string dressId in _dresses.Values ){
					Network.DressInfo info = DalnomexDataManager .GetMaster().GetDressInfo( dressId );
					if( info != null && info.hideEar ){
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// しっぽを隠すべきかどうか
		/// エフェクト表示中に使用
		/// </summary>
		public bool hideTail{
			get{
				foreach( string dressId in _dresses.Values ){
					Network.DressInfo info = DalnomexDataManager .GetMaster().GetDressInfo( dressId );
					if( info != null && info.hideTail ){
						return true;
					}
				}
				return false;
			}
		}

		private Dictionary<DressType,string> _dresses;

		/// <summary>
		/// [DressType]からdress_idを取得
		/// </summary>
		/// <returns>The dress identifier.</returns>
		/// <param name="dressType">Dress type.</param>
		public string GetDressId( DressType dressType ){
			string dressId = null;
			_dresses.TryGetValue( dressType, out dressId );
			return dressId;
		}
		
		/// <summary>
		/// [DressType]からdressを取得
		/// </summary>
		/// <returns>The dress.</returns>
		/// <param name="dressType">Dress type.</param>
		public string GetResourceId( DressType dressType ){

			var dressId = GetDressId( dressType );
			if( string.IsNullOrEmpty( dressId ) ){
				return string.Empty;
			}
			var info = DalnomexDataManager.GetMaster().GetDressInfo( dressId );

			return info == null ? string.Empty : info.resourceId;
		}

		/// <summary>
		/// URL生成用のリソースリスト
		/// </summary>
		/// <returns>The resource list.</returns>
		public List<string> GetResourceList(){

			var resourceIdList = new List<string>();

			// Follows dictionary enumeration order rather than DRESS_TYPES. It adds the master
			// resourceId for every dress, with no filtering of empty values.
			foreach( var dressId in _dresses.Values ){
				resourceIdList.Add( DalnomexDataManager.GetMaster().GetDressInfo( dressId ).resourceId );
			}

			return resourceIdList;
		}
	}

	//-----------------------------------------------
	// Network.ChargeBonusInfo
	// チケット購入時のエフェクト表示情報
	//-----------------------------------------------
	public class ChargeBonusInfo {

		public ChargeBonusInfo( ChargeBonusMasterResponseData data ) {
			this._data = data;

			// values stays null when the DTO has none, unlike wrappers here that use empty
			// collections, so callers must check it.
			if( data.values != null ) {
				values = new ChargeBonusValueInfo[data.values.Length];
				for( int i = 0 ; i < data.values.Length ; i++ ) {
					values[i] = new ChargeBonusValueInfo( data.values[i] );
				}
			}

			// condition is null when the DTO has no condition. The else branch only makes that
			// explicit.
			if( data.condition != null ) {
				condition = new ChargeBonusConditionInfo( data.condition );
			}
			else{
				condition = null;
			}
		}
		
		private ChargeBonusMasterResponseData _data;
		
	    /// <summary>
	    /// Charge Bonus ID
	    /// </summary>
		public string chargeBonusId {
			get{ return _data.charge_bonus_id; }
		}
	    
	    /// <summary>
	    /// ダイアログ文言
	    /// </summary>
		public string labelMessage {
			get{ return _data.label_message; }
		}
	    
	    /// <summary>
	    /// 吹き出し文言
	    /// </summary>
		public string balloonMessage {
			get{ return _data.balloon_message; }
		}

		public ChargeBonusValueInfo[] values { get; private set; }

		public ChargeBonusConditionInfo condition { get; private set; }
	}
	
	//-----------------------------------------------
	// Network.ChargeBonusValueInfo
	// チケット購入時のエフェクト表示情報
	//-----------------------------------------------
	public class ChargeBonusValueInfo {

		public ChargeBonusValueInfo( ChargeBonusValuesResponseData data ) {
			this._data = data;
		}
		
		private ChargeBonusValuesResponseData _data;

	    /// <summary>
	    /// 商品ID
	    /// </summary>
		public string productId {
			get{ return _data.product_id; }
		}
	    
	    /// <summary>
	    /// ボーナス数
	    /// </summary>
		public int bonus {
			get{ return _data.bonus; }
		}
	}

	//-----------------------------------------------
	// Network.ChargeBonusConditionInfo
	// チケット購入時のエフェクト表示条件
	//-----------------------------------------------
	public class ChargeBonusConditionInfo {

		public ChargeBonusConditionInfo( ChargeBonusConditionResponseData data ) {
			this._data = data;

			// term stays null when the DTO has no term.
			if( data.term != null ) {
				term = new ChargeBonusConditionTermInfo( data.term );
			}
			else {
				term = null;
			}
		}
		
		private ChargeBonusConditionResponseData _data;
		
	    /// <summary>
	    /// 表示できる回数
	    /// </summary>
		public int limitedCount {
			get{ return _data.limited_count; }
		}

	    /// <summary>
	    /// 起動時間の制約 (ミリ秒) (ここから)
	    /// </summary>
		public ulong playTimeLong {
			// Casts to ulong before multiplying so the hours-to-milliseconds conversion runs in
			// 64-bit arithmetic. Example: 24 hours gives 24 * 60 * 60 * 1000 = 86,400,000.
			get{ return (ulong)_data.play_time * 60 * 60 * 1000; }
		}

	    /// <summary>
	    /// 起動時間の制約 (時間) (ここから)
	    /// </summary>
		public int playTime {
			get{ return _data.play_time; }
		}

	    /// <summary>
	    /// プラットフォーム制御
	    ///  1 = ios
	    ///  2 = android
	    ///  3 = ios and android
	    ///  0 なら表示しない
	    ///  null || empty なら制限なし
	    /// </summary>
		public int[] platform_list {
			// The raw array from the DTO, returned without any check.
			get{ return _data.platform_list; }
		}

		public ChargeBonusConditionTermInfo term { get; private set; }
	}

	//-----------------------------------------------
	// Network.ChargeBonusConditionTermInfo
	// チケット購入エフェクト情報
	//-----------------------------------------------
	public class ChargeBonusConditionTermInfo {

		public ChargeBonusConditionTermInfo( ChargeBonusConditionTermResponseData data ) {
			this._data = data;
		}
		
		private ChargeBonusConditionTermResponseData _data;
		
	    /// <summary>
	    /// Start
	    /// </summary>
		public ulong start {
			// Raw ulong start and end values of the term, read from the DTO.
			get{ return _data.start; }
		}
		
	    /// <summary>
	    /// End
	    /// </summary>
		public ulong end {
			get{ return _data.end; }
		}
	}

	//-----------------------------------------------
	// Network.ChoiceStoryListInfo
	// 強制ストーリー情報
	//-----------------------------------------------
	public class ChoiceStoryListInfo {

		/// <summary>
		/// A null dto leaves an empty dictionary, so the other members never see a null list. A
		/// repeated choice_story_id makes Dictionary.Add throw.
		/// </summary>
		public ChoiceStoryListInfo( StoryChoiceStoriesResponseDto dto ) {
			this.choiceStoryList = new Dictionary<string, ChoiceStoryInfo>();
			if( dto == null ) {
				return;
			}
			foreach( var user in dto.list ) {
				this.choiceStoryList.Add( user.choice_story_id, new ChoiceStoryInfo( user ) );
			}
			
		}

		/// <summary>
		/// 強制ストーリー一覧
		/// </summary>
		public Dictionary<string, ChoiceStoryInfo> choiceStoryList { get; private set; }

		/// <summary>
		/// 誕生日ストーリーが含まれているか
		/// </summary>
		public bool hasBirthDayStory {
			// Counts a birthday story only while it is in term, whether or not it has been played.
			get{
				foreach( var choice in choiceStoryList.Values ){
					if( choice.type == ForceStoryType.BIRTHDAY && choice.isInTerm ){
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// ID指定
		/// </summary>
		public ChoiceStoryInfo GetChoiceStory( string choiceStoryId ) {
			// A null or empty id returns null before any lookup.
			if( string.IsNullOrEmpty( choiceStoryId ) ) {
				return null;
			}

			return choiceStoryList.GetSafe( choiceStoryId );
		}

		/// <summary>
		/// 強制ストーリー情報を取得
		/// </summary>
		public string GetChoiceStory() {
			// Returns the id of the first unplayed story that is in term. When several qualify,
			// the one chosen depends on dictionary enumeration order. It returns null when none
			// qualify.
			foreach( var choice in choiceStoryList.Values ){
				if( choice.isPlayed == false && choice.isInTerm ){
					return choice.choiceStoryId;
				}
			}
			return null;
		}

		/// <summary>
		/// 誕生日ストーリー情報を取得
		/// </summary>
		public string GetBirthdayStory() {
			// Unlike GetChoiceStory, this ignores isPlayed and returns the first birthday story in
			// term.
			foreach( var choice in choiceStoryList.Values ){
				if( choice.type == ForceStoryType.BIRTHDAY && choice.isInTerm ){
					return choice.choiceStoryId;
				}
			}
			return null;
		}

		public override string ToString (){
			var sb = new System.Text.StringBuilder ();
			foreach( var choice in choiceStoryList.Values ){
				// Writes one line per story with its id, type and played flag.
				sb.AppendLine ("[ID]" + choice.choiceStoryId + " [TYPE]"+ choice.type + " [IsPlayed]" + choice.isPlayed);
			}

			return sb.ToString();
		}

		public bool IsInTerm( string id ) {
            // サーバーから来てないなら false 返しとくか
			if( choiceStoryList == null || choiceStoryList.Count == 0 ) {
				return false;
			}

			// Scans the values for a matching choiceStoryId rather than using the key. An unknown
			// id falls through to false.
			foreach( var choice in choiceStoryList.Values ) {
				if( choice.choiceStoryId == id ) {
					return choice.isInTerm;
				}
			}

			return false;
		}
	}
}
