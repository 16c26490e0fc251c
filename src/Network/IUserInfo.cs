using GameEnum;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// ユーザー情報インターフェース
    /// </summary>
    public interface IUserInfo
    {
        /// <summary>
        /// ユーザー名称
        /// </summary>
        string name { get; }

        /// <summary>
        /// ユーザーID
        /// </summary>
        string userId { get; }

        /// <summary>
        /// 誕生日
        /// </summary>
        DayInfo birthday { get; }

        /// <summary>
        /// レベル
        /// </summary>
        int level { get; }

        /// <summary>
        /// Experience values are ints; expStart and expEnd are read together with expCurrent.
        /// </summary>
        int expCurrent { get; }

        /// <summary>
        /// Read with expEnd alongside expCurrent.
        /// </summary>
        int expStart { get; }

        /// <summary>
        /// Read with expStart alongside expCurrent.
        /// </summary>
        int expEnd { get; }

        /// <summary>
        /// Life values are ints; maxLifeCount is read beside lifeCount.
        /// </summary>
        int lifeCount { get; }

        /// <summary>
        /// Upper bound read beside lifeCount.
        /// </summary>
        int maxLifeCount { get; }

        /// <summary>
        /// Training limit read as an int.
        /// </summary>
        int trainingLimit { get; }

        /// <summary>
        /// Recovery times are ulong, like the other times on this interface.
        /// </summary>
        ulong lifeRecoverTime { get; }

        /// <summary>
        /// Remaining time kept separate from lifeRecoverTime.
        /// </summary>
        ulong lifeRecoverRemainTime { get; }

        /// <summary>
        /// BP has a count, a maximum and a remaining recovery time.
        /// </summary>
        int bpCount { get; }

        /// <summary>
        /// Remaining BP recovery time as a ulong.
        /// </summary>
        ulong bpRecoverRemainTime { get; }

        /// <summary>
        /// Upper bound read beside bpCount.
        /// </summary>
        int maxBpCount { get; }

        /// <summary>
        /// Support points read as an int.
        /// </summary>
        int supportPoint { get; }

        /// <summary>
        /// 通常ルナ
        /// </summary>
        int luna { get; }

        /// <summary>
        /// ユーザー設定情報
        /// </summary>
        UserOptionInfo option { get; }

        /// <summary>
        /// 次の日へ行く時間
        /// </summary>
        ulong nextDateTime { get; }

        /// <summary>
        /// 招待ID
        /// </summary>
        string invitationId { get; }

        /// <summary>
        /// 宝玉
        /// </summary>
        UserQuartzInfo quartzInfo { get; }

        /// <summary>
        /// ユーザークエスト情報の取得
        /// </summary>
        /// <returns>ユーザークエスト情報</returns>
        UserQuestInfo GetUserQuestInfo();

        /// <summary>
        /// ユーザーカード情報のリストを取得
        /// </summary>
        /// <returns>ユーザーカード情報リスト</returns>
        ReadOnlyCollection<UserCardInfo> GetUserCards();

        /// <summary>
        /// ユーザーカード情報の取得
        /// </summary>
        /// <param name="userCardId">ユーザーカードID</param>
        /// <returns>ユーザーカード情報</returns>
        UserCardInfo GetUserCard(string userCardId);

        /// <summary>
        /// 所持しているカードの枚数
        /// </summary>
        /// <returns>所持しているカードの枚数</returns>
        int GetUserCardsCount();

        /// <summary>
        /// ユーザーカード編成情報の取得
        /// </summary>
        UserAllDecksInfo GetUserDecks();

        /// <summary>
        /// ユーザー能力情報の取得
        /// </summary>
        /// <param name="userAbilityId">ユーザー能力ID</param>
        /// <returns>ユーザー能力情報</returns>
        UserAbilityInfo GetUserAbility(string userAbilityId);

        /// <summary>
        /// ユーザー能力情報のリストを取得
        /// </summary>
        /// <returns>ユーザー能力情報リスト</returns>
        List<UserAbilityInfo> GetUserAbilities();

        /// <summary>
        /// ユーザーキャラクター情報のリストを取得
        /// </summary>
        /// <returns>ユーザーキャラクター情報リスト</returns>
        List<UserCharacterInfo> GetUserCharacters();

        /// <summary>
        /// ユーザーキャラクター情報の取得
        /// </summary>
        /// <param name="charaId">キャラクターID</param>
        /// <returns>ユーザーキャラクター情報</returns>
        UserCharacterInfo GetUserCharacter(string charaId);

        /// <summary>
        /// キャラクターを持っているかどうか
        /// </summary>
        bool HasCharacter(string charaId);

        /// <summary>
        /// ユーザー衣装情報の取得
        /// </summary>
        /// <returns>ユーザー衣装情報</returns>
        UserDressesInfo GetUserDressesInfo();

        /// <summary>
        /// ユーザーアイテム情報の取得
        /// </summary>
        /// <param name="itemId">アイテムID</param>
        /// <returns>ユーザーアイテム情報</returns>
        UserItemInfo GetUserItem(string itemId);

        /// <summary>
        /// ユーザーアイテム情報リストの取得
        /// </summary>
        List<UserItemInfo> GetUserItems(params ItemCategory[] args);

        /// <summary>
        /// カード所持数上限値取得
        /// </summary>
        int cardLimit { get; }

        /// <summary>
        /// カード所持数が超えているか
        /// </summary>
        /// <returns>溢れ判定</returns>
        bool isCardLimit { get; }

        /// <summary>
        /// フォロー数上限値取得
        /// </summary>
        int followLimit { get; }

        /// <summary>
        /// ユーザー作成時刻
        /// </summary>
        ulong createTime { get; }

        /// <summary>
        /// ユーザーアルバム情報取得
        /// </summary>
        UserAlbumInfo GetUserAlbum();

        /// <summary>
        /// ユーザーステージ情報の取得
        /// </summary>
        /// <param name="stageId">ステージID</param>
        /// <returns>ユーザーステージ情報</returns>
        UserStageInfo GetUserStage(string stageId);

        /// <summary>
        /// ユーザーエリア情報を取得
        /// </summary>
        /// <param name="areaId">エリアID</param>
        /// <returns>ユーザーエリア情報</returns>
        UserAreaInfo GetUserArea(string areaId);

        /// <summary>
        /// ユーザーエリア情報更新
        /// </summary>
        void UpdateUserArea();

        /// <summary>
        /// ユーザーボイス情報の取得
        /// </summary>
        UserVoiceInfo GetUserVoice();

        /// <summary>
        /// ユーザー所持しているチャージボーナス情報取得
        /// </summary>
        UserChargeBonusInfo GetUserChargeBonus(string chargeBonusId);

        /// <summary>
        /// チュートリアル情報
        /// </summary>
        UserTutorialInfo tutorial { get; }

        /// <summary>
        /// チュートリアルを終了しているか
        /// </summary>
        bool IsClearTutorial();

        /// <summary>
        /// ユーザーチュートリアル情報の取得
        /// </summary>
        UserTutorialInfo GetTutorialInfo(string tutorialId);

        /// <summary>
        /// システム音声キャラクターの取得
        /// </summary>
        string GetSystemVoiceCharacter();

        /// <summary>
        /// アクセス情報取得
        /// </summary>
        UserAccessInfo GetUserAccess();

        /// <summary>
        /// ストアレビューデータ表示フラグ
        /// </summary>
        bool displayStoreReview { get; }

        /// <summary>
        /// キーアイテム情報の取得
        /// </summary>
        /// <remarks>未取得の場合はnullを返します</remarks>
        UserKeyItemInfo GetUserKeyItem(string keyId);

        /// <summary>
        /// VRカラオケが未プレイか
        /// </summary>
        /// <returns>未プレイの場合true</returns>
        bool IsNewVRKaraoke(string karaokeId);
    }
}
