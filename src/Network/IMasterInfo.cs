using System.Collections.ObjectModel;
using System.Collections.Generic;
using GameEnum;
using System;

namespace Network
{
    /// <summary>
    /// マスタ情報インターフェース
    /// </summary>
    public interface IMasterInfo
    {
        /// <summary>
        /// ショップ情報リストの取得
        /// </summary>
        ShopItemInfo GetShopInfo(ShopType type);

        // カード

        /// <summary>
        /// カードリストの取得
        /// </summary>
        ReadOnlyCollection<CardInfo> cards { get; }

        /// <summary>
        /// ランク経験値テーブルを取得
        /// </summary>
        List<int> GetRankExpTable();

        /// <summary>
        /// 指定ランクマスタ情報を返す
        /// </summary>
        RankInfo GetRankMaster(int rank);

        /// <summary>
        /// 最大ランクを返す
        /// </summary>
        int GetMaxRank();

        /// <summary>
        /// カード情報の取得
        /// </summary>
        /// <param name="id">カードID</param>
        /// <returns>カード情報</returns>
        CardInfo GetCardInfo(string id);

        /// <summary>
        /// カード経験値テーブルを取得
        /// </summary>
        /// <param name="rarity">レアリティ</param>
        /// <returns>カード経験値テーブル</returns>
        List<int> GetCardExpTable(int rarity);

        /// <summary>
        /// カードステータス情報を返す
        /// </summary>
        /// <param name="card">カード情報</param>
        /// <returns>ステータス情報</returns>
        MasterParameterInfo GetCardParameter(CardInfo card);

        /// <summary>
        /// カード素材情報の取得
        /// </summary>
        /// <param name="cardMaterialId">カード素材ID</param>
        /// <returns>カード素材情報</returns>
        CardMaterialInfo GetCardMaterial(string cardMaterialId);

        /// <summary>
        /// カード素材情報リストの取得
        /// </summary>
        ReadOnlyCollection<CardMaterialInfo> GetCardMaterials();

        /// <summary>
        /// カード交換情報の取得
        /// </summary>
        /// <param name="cardEvolutionId">交換情報ID</param>
        /// <returns>交換情報</returns>
        CardEvolutionInfo GetCardEvolution(string cardEvolutionId);

        /// <summary>
        /// カードIDからカード交換情報の取得
        /// </summary>
        /// <param name="cardId">カードID</param>
        /// <returns>交換情報</returns>
        CardEvolutionInfo GetCardEvolutionByCardId(string cardId);

        /// <summary>
        /// カードIDから関連する交換情報の取得
        /// </summary>
        /// <param name="cardId">カードID</param>
        List<string> GetRelationalCardEvolution(string cardId);

        /// <summary>
        /// 指定のカードがどこかのビフォーかアフターに設定されているかどうか
        /// </summary>
        bool IsEvolutionCard(string cardId);

        // エリア

        /// <summary>
        /// エリア情報リストの取得
        /// </summary>
        /// <param name="type">エリアタイプ指定</param>
        /// <param name="displayType">イベントエリアの表示タイプ指定</param>
        /// <returns>エリア情報リスト</returns>
        ReadOnlyCollection<AreaInfo> GetAreas(AreaType type, Nullable<AreaEventDisplayType> displayType);

        /// <summary>
        /// エリア情報リストの取得
        /// </summary>
        /// <param name="types">エリアタイプ指定（複数可）</param>
        /// <returns>エリア情報リスト</returns>
        ReadOnlyCollection<AreaInfo> GetAreas(params AreaType[] types);

        /// <summary>
        /// エリア情報リストの取得
        /// </summary>
        /// <returns>エリア情報リスト</returns>
        ReadOnlyCollection<AreaInfo> GetAreas();

        /// <summary>
        /// エリア情報の取得
        /// </summary>
        /// <param name="id">エリアID</param>
        /// <returns>エリア情報</returns>
        AreaInfo GetAreaInfo(string id);

        /// <summary>
        /// ステージ情報の取得
        /// </summary>
        /// <param name="id">ステージID</param>
        /// <returns>ステージ情報</returns>
        StageInfo GetStageInfo(string id);

        /// <summary>
        /// ステージ情報リストの取得
        /// </summary>
        /// <param name="areaId">エリアID</param>
        /// <param name="difficulty">難易度</param>
        /// <returns>ステージ情報リスト</returns>
        List<StageInfo> GetStages(string areaId, Difficulty difficulty);

        // キャラクター

        /// <summary>
        /// キャラクター情報の取得
        /// </summary>
        /// <param name="id">キャラクターID</param>
        /// <returns>キャラクター情報</returns>
        CharacterInfo GetCharacterInfo(string id);

        /// <summary>
        /// キャラクター情報のリストを取得
        /// </summary>
        ReadOnlyCollection<CharacterInfo> characterList { get; }

        // スキル

        /// <summary>
        /// スキル情報の取得
        /// </summary>
        /// <param name="skillId">スキルID</param>
        /// <returns>スキル情報</returns>
        SkillInfo GetSkillInfo(string skillId);

        /// <summary>
        /// スキル効果情報の取得
        /// </summary>
        /// <param name="skillEffectId">スキル効果ID</param>
        /// <returns>スキル効果情報</returns>
        SkillEffectInfo GetSkillEffectInfo(string skillEffectId);

        // ミッション

        /// <summary>
        /// ミッション情報の取得
        /// </summary>
        /// <param name="id">ミッションID</param>
        /// <returns>ミッション情報</returns>
        MissionInfo GetMissionInfo(string id);

        /// <summary>
        /// カテゴリ指定でミッション情報の取得
        /// </summary>
        /// <param name="category">種別</param>
        /// <returns>ミッション情報</returns>
        List<MissionInfo> GetMissionInfo(MissionCategory category);

        /// <summary>
        /// ミッションイベント情報の取得
        /// </summary>
        /// <param name="missionEventId">ミッションイベントID</param>
        /// <returns>ミッションイベント情報</returns>
        MissionEventInfo GetMissionEventInfo(string missionEventId);

        // キャンペーン

        /// <summary>
        /// キャンペーン情報の取得
        /// </summary>
        /// <param name="areaId">ステージ(エリア)ID</param>
        /// <returns>キャンペーン情報</returns>
        List<CampaignInfo> GetCampaignInfo(string areaId);

        /// <summary>
        /// キャンペーン情報の取得
        /// </summary>
        /// <param name="type">キャンペーン種別</param>
        /// <returns>キャンペーン情報</returns>
        List<CampaignInfo> GetCampaignInfo(CampaignType type);

        // Tips

        /// <summary>
        /// Tipsランダム取得
        /// </summary>
        /// <param name="type">種別 (null可)</param>
        TipInfo GetRandomTip(TipType? type = null);

        /// <summary>
        /// 能力情報の取得
        /// </summary>
        /// <param name="effectType">効果タイプ</param>
        /// <param name="rarity">レア度</param>
        /// <param name="baseValue">ベースとなる値</param>
        AbilityParameterInfo GetAbilityParameterInfo(string effectType, string rarity, int baseValue);

        /// <summary>
        /// 指定のレアリティ、レベルの強化試行回数を返す
        /// </summary>
        int GetAbilityEnhanceTryCount(AbilityRarity rarity, int level);

        /// <summary>
        /// キャラストーリー情報の取得
        /// </summary>
        CharaStoryInfo GetCharaStoryInfo(string storyId);

        /// <summary>
        /// カードストーリー情報の取得
        /// </summary>
        CardStoryInfo GetCardStoryInfo(string storyId);

        /// <summary>
        /// カードからカードストーリー情報の取得
        /// </summary>
        CardStoryInfo GetCardStoryInfo(CardInfo cardInfo);

        /// <summary>
        /// 衣装情報の取得
        /// </summary>
        DressInfo GetDressInfo(string dress_id);

        /// <summary>
        /// リソースIDから衣装情報の取得
        /// </summary>
        DressInfo GetDressInfoByResourceId(string resource_id, string characterId = null);

        /// <summary>
        /// 衣装情報リストの取得
        /// </summary>
        List<DressInfo> GetDressInfos();

        /// <summary>
        /// ボイス情報の取得
        /// </summary>
        VoiceInfo GetVoiceInfo(string id);

        /// <summary>
        /// キャラクターボイス情報の取得
        /// </summary>
        VoiceInfo GetVoiceInfo(string characterId, VoiceSituationType situation);

        /// <summary>
        /// ボイス情報リストの取得
        /// </summary>
        List<VoiceInfo> GetVoiceInfoList(VoiceSituationType situation);

        /// <summary>
        /// 指定のシチュエーションで最も優先度の高いボイスを返す
        /// </summary>
        VoiceInfo GetMostPriorityVoiceInfo(VoiceSituationType situation);

        /// <summary>
        /// 指定のシチュエーションのボイスを取得する
        /// </summary>
        string GetSituationVoice(VoiceSituationType situation, string characterId = null);

        /// <summary>
        /// ティッカー情報リストの取得
        /// </summary>
        List<TickerInfo> GetTickerInfoList();

        /// <summary>
        /// 交換情報リストの取得
        /// </summary>
        List<ExchangeInfo> GetExchangeInfoList();

        /// <summary>
        /// 交換情報の取得
        /// </summary>
        /// <param name="exchangeId">交換ID</param>
        ExchangeInfo GetExchangeInfo(string exchangeId);

        /// <summary>
        /// 素材情報リストの取得
        /// </summary>
        List<ExchangeMaterialInfo> GetMaterialInfoList();

        /// <summary>
        /// 素材情報の取得
        /// </summary>
        /// <param name="exchangeMaterialId">素材ID</param>
        ExchangeMaterialInfo GetMaterialInfo(string exchangeMaterialId);

        /// <summary>
        /// ランク情報の取得
        /// </summary>
        /// <param name="gradeId">ランクID</param>
        GradeInfo GetGradeInfo(string gradeId);

        /// <summary>
        /// ランク情報リストの取得
        /// </summary>
        /// <returns>ランク情報リストオブジェクト</returns>
        List<GradeInfo> GetGradeInfoList();

        /// <summary>
        /// ランク情報の次のグレード情報オブジェクトを返す
        /// 次のグレードがない場合はnullを返す
        /// </summary>
        GradeInfo GetNextGrade(GradeInfo grade);

        /// <summary>
        /// アイテム情報リストの取得
        /// </summary>
        List<ItemInfo> GetItemInfoList();

        /// <summary>
        /// 指定のカテゴリのアイテム情報リストの取得
        /// </summary>
        /// <param name="target">カテゴリ</param>
        List<ItemInfo> GetItemInfoList(ItemCategory target);

        /// <summary>
        /// アイテム情報の取得
        /// </summary>
        /// <param name="itemId">アイテムID</param>
        ItemInfo GetItemInfo(string itemId);

        /// <summary>
        /// ガチャ情報の取得
        /// </summary>
        GachaSeriesInfo GetGachaSeriesInfo(string gachaSeriesId);

        /// <summary>
        /// ガチャ情報の取得
        /// </summary>
        GachaSlotInfo GetGachaSlotInfo(string gachaId);


        /// <summary>
        /// Gacha開催チェック処理
        /// </summary>
        /// <memo>
        /// 現在時刻から見てGachaが存在するかのチェック処理
        /// </memo>
        bool CheckGachaSeriesKeys(List<string> keyList);

        /// <summary>
        /// 親密度報酬リストの取得
        /// </summary>
        /// <param name="charaId">キャラID</param>
        List<IntimacyRewardInfo> GetIntimacyRewardList(string charaId);

        /// <summary>
        /// 前レベルと後レベルの間で達成されている親密度報酬の取得
        /// </summary>
        /// <param name="charaId">キャラID</param>
        /// <param name="beforeLv">前レベル</param>
        List<IntimacyRewardInfo> GetIntimacyRewards(string charaId, int beforeLv);

        /// <summary>
        /// ストーリー情報から親密度レベルを取得する
        /// </summary>
        int GetStoryIntimacyLevel(string storyId);

        /// <summary>
        /// 親密度経験値テーブルリスト取得
        /// </summary>
        List<int> GetIntimacyExpTable();

        /// <summary>
        /// 特性情報の取得
        /// </summary>
        InherenceInfo GetInherence(string id);

        // マイページ・アイドルモーション情報

        /// <summary>
        /// アイドルモーション情報の取得
        /// </summary>
        /// <param name="characterId">キャラクターID</param>
        /// <param name="placeType">場所判定タイプ</param>
        /// <param name="vr">VR or スマホ状態か</param>
        MypageIdleMotionInfo GetMypageIdleMotion(
            string characterId,
            MypagePlaceType placeType,
            bool vr = false
        );

        /// <summary>
        /// リアクションモーション情報リスト取得
        /// </summary>
        /// <param name="idleMotionId">アイドルモーションID</param>
        /// <param name="reactionType">リアクション判定タイプ</param>
        /// <param name="characterId">キャラクターID</param>
        List<MypageReactionMotionInfo> GetMypageReactionMotionList(
            string idleMotionId,
            MypageReactionType reactionType,
            string characterId = null
        );

        /// <summary>
        /// リアクションモーションID一覧取得
        /// </summary>
        /// <param name="idleMotionId">アイドルモーションID</param>
        HashSet<string> GetMypageReactionMotionIds(string idleMotionId);

        /// <summary>
        /// リアクションモーションIDからリアクションボイスID一覧の取得
        /// </summary>
        /// <param name="reactionMotionId"> リアクションモーションID </param>
        /// <param name="characterId"> キャラクターID </param>
        List<string> GetMypageReactionMotionVoiceIds (string reactionMotionId, string characterId);

        /// <summary>
        /// ログイン導線などのボタンモーション情報リスト
        /// </summary>
        /// <param name="characterId">キャラクターID</param>
        /// <param name="type">ボタンモーションタイプ</param>
        MypageLoginMotionList GetMypageLoginMotionList(
            string characterId,
            MypageSituationType type);

        /// <summary>
        /// 指定キャラのアイドルモーションボイスリストを取得
        /// </summary>
        /// <param name="characterId">キャラクターID</param>
        /// <param name="idleMotionId">アイドルモーションID</param>
        List<string> GetMypageIdleVoiceInfoList(string characterId, string idleMotionId);

        /// <summary>
        /// 現在のマイページ(背景)情報を取得する
        /// </summary>
        MypageBackgroundInfo GetCurrentMypageBackgroundInfo();

        /// <summary>
        /// 現在適用されているチャージボーナス一覧
        /// </summary>
        List<ChargeBonusInfo> GetCurrentChargeBonusesInfo();

        /// <summary>
        /// チャージボーナス値テーブル一覧取得
        /// key: テーブルID, value: テーブルの内容一覧
        /// </summary>
        Dictionary <string, List<Tuple<ChargeBonusInfo, ChargeBonusValueInfo>>> GetChargeBonusValues();

        /// <summary>
        /// 指定したサブキャラクターのランダムモーション情報取得
        /// </summary>
        /// <param name="subCharacterId">サブキャラクターID</param>
        string GetRandomSubCharacterMotion(string subCharacterId);

        /// <summary>
        /// 指定した積み上げ塔IDから積み上げ塔情報を取得します
        /// </summary>
        /// <param name="towerId">積み上げ塔のID</param>
        /// <returns>積み上げ塔情報を返却する</returns>
        TowerInfo GetTowerInfo(string towerId);

        /// <summary>
        /// エリアIDから積み上げ塔IDを取得します
        /// </summary>
        /// <param name="areaId">エリアのID</param>
        /// <returns>積み上げ塔IDを返却する</returns>
        string GetTowerIdByAreaId(string areaId);

        /// <summary>
        /// 指定した開催期間の積み上げ塔情報を取得する
        /// </summary>
        /// <param name="target">開催期間タイプ(デフォルトで挑戦中)</param>
        /// <returns>指示に沿った積み上げ塔情報をリストで返却する</returns>
        List<TowerInfo> GetTowersInPeriod(TowerPeriodType target = TowerPeriodType.CHALLENGING);

        /// <summary>
        /// 指定した積み上げ情報のマスター存在チェック
        /// </summary>
        /// <param name="target">開催期間タイプ(デフォルトで挑戦中)</param>
        /// <returns>そのタイプの積み上げ塔マスターが存在した場合trueを返す</returns>
        bool ExistTowerInPeriod(TowerPeriodType target = TowerPeriodType.CHALLENGING);

        /// <summary>
        /// エンドコンテンツ情報リストの取得
        /// </summary>
        List<EndContentInfo> GetEndContents();

        /// <summary>
        /// 指定のエンドコンテンツ情報の取得
        /// </summary>
        /// <param name="ecId">エンドコンテンツID</param>
        EndContentInfo GetEndContentInfo(string ecId);

        /// <summary>
        /// エンドコンテンツのステージ情報の取得
        /// </summary>
        /// <param name="ecStageId">エンドコンテンツのステージID</param>
        EndContentStageInfo GetEndContentStageInfo(string ecStageId);

        /// <summary>
        /// エンドコンテンツのIDからステージ情報リストの取得
        /// </summary>
        /// <param name="ecId">エンドコンテンツID</param>
        List<EndContentStageInfo> GetEndContentStages(string ecId);

        /// <summary>
        /// エンドコンテンツのミッション情報の取得
        /// </summary>
        /// <param name="ecMissionId">エンドコンテンツのミッションID</param>
        EndContentMissionInfo GetEndContentMissionInfo(string ecMissionId);

        /// <summary>
        /// エンドコンテンツのミッションリストの取得
        /// </summary>
        List<EndContentMissionInfo> GetEndContentMissions(string ecStageId = null);

        /// <summary>
        /// エンドコンテンツのストーリー情報の取得
        /// </summary>
        EndContentStoryInfo GetEndContentStory(string ecStoryId);

        /// <summary>
        /// エンドコンテンツのストーリーリストの取得
        /// </summary>
        List<EndContentStoryInfo> GetEndContentStories();


        /// <summary>
        /// 指定キャラ育成中に発生するモーション取得
        /// </summary>
        List<TrainingMotionInfo> GetTrainingMotions(string characterId, string trainingId);

        /// <summary>
        /// キーアイテム情報の取得
        /// </summary>
        /// <param name="keyId">キーID</param>
        /// <returns>キーアイテム情報</returns>
        KeyItemInfo GetKeyItem(string keyId);

        /// <summary>
        /// VRカラオケ情報のリストを取得
        /// </summary>
        List<VRKaraokeInfo> GetVRKaraokeList();
    }
}
