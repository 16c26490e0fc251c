/*
 * Combines the quest-end response, the mission-check response and client-side battle state into
 * one result object for the end-of-quest screens. The constructor does all the work: it pairs each
 * returned card with its character to build members, pads the party and appends the supporter, and
 * keeps only the user-side fixed characters. It also copies battle stats from
 * BattleUserPlayingInfo and wraps the score-event, best-score and grade-reward data. Most other
 * properties read through to the stored DTO. RandomPickPlayerCharacter and GetIntimacyUpCharacters
 * work only on members and fixedUserCharacters, so both depend on what the constructor built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Network
{
    /// <summary>
    /// クエスト終了API・エンドカードAPI統合クラス
    /// </summary>
    public class QuestEndInfo
    {
        /// <summary>
        /// Stored response; enemyRewards, firstTimeRewards, intimacyRewards, score, bonusScore and
        /// grade read from it on every access.
        /// </summary>
        private Dalnomex.Api.QuestEndResponseDto _data;
        public Game.BattleBackgroundInfo background;

        public QuestEndInfo(Dalnomex.Api.QuestEndResponseDto dto,
			Dalnomex.Api.MissionCheckResponseDto mission,
            PreQuestEndDto preData,
            Game.BattleBackgroundInfo background,
            ReadOnlyCollection<Game.BattleCharacterInfo> fixedCharacters,
            Game.BattleUserPlayingInfo battleUserInfo,
            ulong loginTime,
            ulong nextLoginTime,
            int returnStamina
        )
        {
            _data = dto;
            this.loginTime = loginTime;
            this.nextLoginTime = nextLoginTime;
            this.returnStamina = returnStamina;
            // The server's status string is parsed into a BattleEndType through
            // GameEnumExtend.Parse.
            status = GameEnumExtend.Parse<GameEnum.BattleEndType>(dto.status);

			missionCheck = mission;

            // A supporter is built only when the response carries one with a non-empty user_id.
            // Otherwise supporter stays null, which later decides the padding size and
            // isSupporterFriendRequest.
            if (dto.supporter != null && !string.IsNullOrEmpty(dto.supporter.user_id))
            {
                // サポーターがいる場合のみ
                supporter = new SupporterInfo(dto.supporter, dto.supporter_status);
            }

            this.background = background;
            user = new BattleEndUserInfo(_data.user);

            // カードIDとキャラIDから具象化。
            // 早編成にはまだ細かい内部データが入ってこないので
            // カードIdや細かいデータは従来通りクエストスタート時に電文から作ったものを使用する
            members = new List<BattleEndMemberInfo>();
            // dto.card and dto.character are indexed without null checks, so the response must
            // contain both arrays.
            for (int i = 0; i < dto.card.Length; i++)
            {
                Dalnomex.Api.QuestEndCardResponseData card = dto.card[i];
                Dalnomex.Api.QuestEndCharacterResponseData character = null;
                // Each card's character is found by looking up the user's own card by user_card_id
                // and comparing its master characterId with each returned character; the first
                // match wins.
                for (int j = 0; j < dto.character.Length; j++)
                {
                    if (DalnomexDataManager.GetUser().GetUserCard(card.user_card_id).masterCard.characterId == dto.character[j].character_id)
                    {
                        character = dto.character[j];
                        break;
                    }
                }
                // Cards with no matching character are dropped, so members can hold fewer entries
                // than dto.card.
                if (card != null && character != null)
                {
                    members.Add(new BattleEndMemberInfo(card, character));
                }
            }
            // The party is padded with nulls to 4 slots, or to 3 when a supporter exists so that
            // the supporter becomes the last entry. Example: two matched cards plus a supporter
            // give [m1, m2, null, supporter]; with no supporter the result is [m1, m2, null,
            // null]. If members already meets the target, nothing is padded.
            int index = supporter == null ? 4 : 3;
            int num = members.Count;
            while (num < index)
            {
                // 空白で埋める
                members.Add(null);
                num++;
            }
            // サポーターを最後に入れる
            if (supporter != null)
            {
                members.Add(new BattleEndMemberInfo(supporter));
            }

            // Only fixed characters flagged isUser are kept; RandomPickPlayerCharacter draws its
            // candidates only from members that also appear here.
            this.fixedUserCharacters = new List<Game.BattleCharacterInfo>();
            for (int i = 0; i < fixedCharacters.Count; i++)
            {
                if (fixedCharacters[i].isUser)
                {
                    fixedUserCharacters.Add(fixedCharacters[i]);
                }
            }

            this.preData = preData;
            // maxBossDamage, playerCommandCount and continueCount come from the client's
            // BattleUserPlayingInfo, not from the response.
            this.maxBossDamage = battleUserInfo.bossDamageMax;
            this.playerCommandCount = battleUserInfo.playerCommandCount;
            this.continueCount = battleUserInfo.continueCount;
            this.scoreEventResult = new EventResultInfo(dto.score_event_result);

            // ベストスコア情報
            if (dto.before_data != null)
            {
                // bestScore stays null when the response has no before_data.
                this.bestScore = new StageScoreInfo(dto.before_data);
            }

            // グレード報酬情報
            this.gradeRewards = new List<EventGradeRewardInfo>();
            // gradeRewards is never null: it is empty when the response has no grade_reward_list,
            // and otherwise holds one entry per grade in server order.
            if (_data.grade_reward_list != null)
            {
                for (int i = 0; i < _data.grade_reward_list.Length; i++)
                {
                    this.gradeRewards.Add(new EventGradeRewardInfo(_data.grade_reward_list[i].grade, _data.grade_reward_list[i].rewards));
                }
            }
        }

		/// <summary>
		/// ミッションチェック情報
		/// </summary>
		public Dalnomex.Api.MissionCheckResponseDto missionCheck
		{
			get;
			private set;
		}

		/// <summary>
		/// 最終結果ステータス
		/// </summary>
		public GameEnum.BattleEndType status
        {
            get;
            private set;
        }
        /// <summary>
        /// エネミー討伐で獲得した報酬
        /// </summary>
        public Dalnomex.Api.RewardDto enemyRewards
        {
            get { return _data.enemy_rewards; }
        }
        /// <summary>
        /// 初回攻略に獲得した報酬
        /// </summary>
        public Dalnomex.Api.RewardDto firstTimeRewards
        {
            get { return _data.first_time_rewards; }
        }
        /// <summary>
        /// 親密度上昇で獲得した報酬
        /// </summary>
        public Dalnomex.Api.RewardDto intimacyRewards
        {
            get { return _data.intimacy_rewards; }
        }
		/// <summary>
		/// スコアイベント結果
		/// </summary>
		public EventResultInfo scoreEventResult
        {
            get; private set;
        }
		/// <summary>
		/// スコア
		/// </summary>
		public int score
        {
            get { return _data.score; }
        }
		/// <summary>
		/// スコアボーナス
		/// </summary>
		public int bonusScore
        {
            get { return _data.bonus_score; }
        }
		/// <summary>
		/// グレード
		/// </summary>
		public GameEnum.QuestStageGrade grade
        {
            get { return _data.stage_grade; }
        }
		/// <summary>
		/// ユーザ情報
		/// </summary>
		public BattleEndUserInfo user
        {
            get; private set;
        }
		/// <summary>
		/// メンバー情報
		/// </summary>
		public List<BattleEndMemberInfo> members
        {
            get; private set;
        }
		/// <summary>
		/// サポーター情報
		/// </summary>
		public SupporterInfo supporter
        {
            get; private set;
        }

		/// <summary>
		/// サポーターによる厳選固定ユーザーキャラクター
		/// </summary>
		private List<Game.BattleCharacterInfo> fixedUserCharacters
        {
            get; set;
        }


		/// <summary>
		/// ポップアップに出すサポーターが大好きリクエスト中なのか
		/// </summary>
		public bool isSupporterFriendRequest { get { return supporter != null && (supporter.type == GameEnum.SupporterStatus.FOLLOWER || supporter.type == GameEnum.SupporterStatus.UNRELATED); } }


        /// <summary>
        /// BattleDataの更新に先行して行われる情報
        /// </summary>
        public PreQuestEndDto preData
        {
            get; private set;
        }
        /// <summary>
        /// 最大ダメージ
        /// </summary>
        public int maxBossDamage
        {
            get; private set;
        }
        /// <summary>
        /// 使ったコマンド数
        /// </summary>
        public int playerCommandCount
        {
            get; private set;
        }
        /// <summary>
        /// コンティニュー回数
        /// </summary>
        public int continueCount
        {
            get; private set;
        }
        /// <summary>
        /// ログイン日時（アプリのホームの更新用に念のため保持している）
        /// </summary>
        public ulong loginTime
        {
            get; private set;
        }
        public ulong nextLoginTime
        {
            get; private set;
        }
        public int returnStamina
        {
            get; private set;
        }
        /// <summary>
        /// ベストスコア情報
        /// </summary>
        public StageScoreInfo bestScore
        {
            get; private set;
        }
        /// <summary>
        /// グレード報酬情報
        /// </summary>
        public List<EventGradeRewardInfo> gradeRewards
        {
            get; private set;
        }

        /// <summary>
        /// プレイキャラクターからランダムでボイスを選出する
        /// </summary>
        /// <param name="isWin"> 勝利して終わっているか？ </param>
        public Tuple<UserCharacterInfo, List<string>, string> RandomPickPlayerCharacter(bool isWin)
        {
            // サポーターを除いたクエスト戦闘参加者でランダム
            List<BattleEndMemberInfo> candidate = new List<BattleEndMemberInfo>();
            // Candidates are non-null, non-supporter members whose characterId matches a fixed
            // user character, after that character's characterSetId is converted with
            // GetCharacterId.
            members.ForEach(c =>
            {
                if (
                    !(c == null) &&
                    !c.isSupporter &&
                    fixedUserCharacters.Exists( bc => { return DalnomexResourceDefine.CharacterModel.GetCharacterId(bc.characterSetId) == c.characterId; } )
                )
                {
                    candidate.Add(c);
                }
            });
            // With no candidate, the caller gets a tuple of three nulls, so it must check Item1
            // before use.
            if (candidate.Count == 0)
            {
                //クエスト終了時にユーザデータにキャラクターが一人もいなかった場合はクエスト進行できないので通常はありえない
                //ガード処理として持っておく
                return new Tuple<UserCharacterInfo, List<string>, string>(null, null, null);
            }
            // UnityEngine.Random.Range with int bounds excludes the upper bound, so each index
            // from 0 to Count - 1 is equally likely.
            int index = UnityEngine.Random.Range(0, candidate.Count);
            BattleEndMemberInfo selectedMemberInfo = candidate[index];
            // The same characterSetId match used in filtering finds the battle character again,
            // and that character supplies the voice for the chosen member.
            Game.BattleCharacterInfo battleCharacterInfo = fixedUserCharacters.Find(c => DalnomexResourceDefine.CharacterModel.GetCharacterId(c.characterSetId) == selectedMemberInfo.characterId);

            // 名前で取るのではなく、敗北なのかの情報で取りたいので間に関数呼び出し挟んでない
            string voice = battleCharacterInfo.voice.GetVoice(
                (isWin ? GameEnum.BattleVoiceScene.WIN_DOWN : GameEnum.BattleVoiceScene.LOSE_COMMAND_1));

            // Resources are built in this order: the character's dress resource IDs, then its
            // animal from the character define, then a weapon. The weapon is the master card's
            // weaponResourceId when set, and otherwise one derived from characterId and card
            // rarity.
            UserCharacterInfo userCharacter = selectedMemberInfo.card.userCharacter;
            List<string> resources = userCharacter.GetDressResourceIds();
            resources.Add(TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterDefine().GetCharacterDataByID(userCharacter.characterId).animal);
            if (!string.IsNullOrEmpty(selectedMemberInfo.card.masterCard.weaponResourceId))
            {
                resources.Add(selectedMemberInfo.card.masterCard.weaponResourceId);
            }
            else
            {
                resources.Add(DalnomexResourceDefine.CharacterModel.GetWeaponResourceId(userCharacter.characterId, selectedMemberInfo.card.masterCard.rarity));
            }
            // The tuple holds, in order, the user character, the resource ID list and the voice
            // string.
            return new Tuple<UserCharacterInfo, List<string>, string>(userCharacter, resources, voice);
        }
        /// <summary>
        /// 親密度が上昇したキャラクターのデータを取得する
        /// </summary>
        /// <returns></returns>
        public List<Tuple<string, int, int>> GetIntimacyUpCharacters()
        {
            // Each tuple is (characterId, level before, level after), one per non-null,
            // non-supporter member whose intimacy level changed. Members whose level stayed the
            // same are left out.
            List<Tuple<string, int, int>> result = new List<Tuple<string, int, int>>();
            members.ForEach(e =>
            {
                if (!(e == null) && !e.isSupporter && (e.intimacyBefore.level != e.intimacyAfter.level))
                {
                    result.Add(new Tuple<string, int, int>(e.characterId, e.intimacyBefore.level, e.intimacyAfter.level));
                }
            });
            return result;
        }
    }
}
