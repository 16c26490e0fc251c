/*
 * Builds the battle start data for either a stage quest or an arena match, and checks that it is
 * complete. A quest uses the stage ID constructor, which fills situation from stage master data;
 * an arena match uses CreateByRivalId. After that, the matching SetByResponse overload adds the
 * token, enemy waves, party characters and background from the start response. IsInvalid is
 * meaningful only after that step, because token, characters and waves stay empty until then.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using Dalnomex.Api;
using System.Linq;

namespace Network
{
    public class QuestStartInfo : IBattleStartInfo, ILocalSavable
    {
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestStartInfo()
		{
			// The parameterless constructor only allocates situation and the two lists, so later
			// code can add to them without null checks.
			situation = new Game.BattleSituationData();
			characters = new List<Game.BattleCharacterData>();
			enemyWaves = new List<Game.BattleWaveData>();
		}

		/// <summary>
		/// ステージID付きコンストラクタ
		/// </summary>
		public QuestStartInfo(string stageId) : this()
		{
			this.stageId = stageId;
			// Battle type comes from the stage's questType, with STORY as the fallback. Turn
			// counting is switched on for TOWER and SCORE_EVENT stages, and turnLimit stays 0.
			StageInfo info = DalnomexDataManager.GetMaster().GetStageInfo(stageId);

			// 現在はストーリーで万事事足りる
			situation.battleType = GameEnumExtend.ToBattleType(info.questType, GameEnum.BattleType.STORY);
			// タイムアタックが来ることを想定
			situation.isTurnCountBattle = info.questType == GameEnum.StageQuestType.TOWER || info.questType == GameEnum.StageQuestType.SCORE_EVENT;
			// 無制限ではないので
			situation.turnLimit = 0;

			situation.subTitle = info.subTitle;
			situation.title = info.name;

			//　ステージのコンティニュー設定
			if (info.mode != null && info.mode.isNoContinue)
			{
				// A stage mode marked isNoContinue forbids continues; a missing mode or any other
				// setting allows free continues.
				situation.continueLimit = Game.BattleDefine.ContinueLimit.NO_CONTINUE;
			}
			else
			{
				situation.continueLimit = Game.BattleDefine.ContinueLimit.FREE;
			}
		}

		/// <summary>
		/// 対象ステージのID
		/// </summary>
		public string stageId
		{
			get; private set;
		}

		/// <summary>
		/// クエスト戦闘終了時に使用するトークン文字列
		/// </summary>
		public string token
		{
			get;
			private set;
		}

		/// <summary>
		/// バトル開始時の状況データ                        
		/// </summary>
		public Game.BattleSituationData situation
		{
			get;
			private set;
		}

		/// <summary>
		/// エネミーウェーブのデータのリスト
		/// </summary>
		public List<Game.BattleWaveData> enemyWaves
		{
			get;
			private set;
		}

		/// <summary>
		/// キャラクターデータ
		/// </summary>
		public List<Game.BattleCharacterData> characters
		{
			get;
			private set;
		}

		/// <summary>
		/// 背景データ
		/// </summary>
		public Game.BattleBackgroundData background
		{
			get;
			private set;
		}

		/// <summary>
		/// 対人戦データを作成する（ライバルIDから作る）
		/// </summary>
		/// <param name="rivalId"></param>
		/// <returns></returns>
		public static QuestStartInfo CreateByRivalId(string rivalId)
		{
			// 電文から作ると直接は編集できないstiuationの内容
			QuestStartInfo result = new QuestStartInfo();
			// The rival ID is stored as stageId, so the stageId check in IsInvalid passes for
			// arena battles.
			result.stageId = rivalId;
			result.situation.battleType = GameEnum.BattleType.ARENA;
			result.situation.continueLimit = Game.BattleDefine.ContinueLimit.NO_CONTINUE;
			result.situation.canAutoMode = true;
			result.situation.turnLimit = Game.BattleDefine.BattleParameter.ARENA_TURN_LIMIT;

			return result;
		}

		/// <summary>
		/// 対人戦データの更新を電文から行う(バトル開始電文が返ってきた時点で行う)
		/// </summary>
		/// <param name="dto"></param>
		/// <returns></returns>
		public QuestStartInfo SetByResponse(Dalnomex.Api.ArenaStartResponseDto dto)
		{
			token = dto.token;
			// ライバルを1人しか呼ばないので、対象は常に一人のはず
			enemyWaves.Add(Network.ArenaStartHelper.CreateWaveData(dto));
			// Each deck card keeps its array position as its character index. A null deck_cards
			// array leaves characters empty, and IsInvalid then returns true.
			if (dto.deck_cards != null)
			{
				for (int i = 0; i < dto.deck_cards.Length; ++i)
				{
					characters.Add(Network.ArenaStartHelper.CreateCharacterData(dto.deck_cards[i], i));
				}
			}

			background = ArenaStartHelper.CreateBackgroundData(dto.stage_model);

			return this;
		}

		/// <summary>
		/// クエストデータの更新を電文から行う（クエストスタート電文が返ってきた時点で行う）
		/// </summary>
		/// <param name="dto"></param>
		/// <returns></returns>
		public QuestStartInfo SetByResponse(Dalnomex.Api.QuestStartResponseDto dto)
		{
            //サポートタイプを判定
            bool isSupporterType = dto.supporter != null && dto.supporter.main != null && !string.IsNullOrEmpty(dto.supporter.main.card_id);

            token = dto.token;

			// 電文から作ると直接は編集できないstiuationの内容
			situation.canAutoMode = true;
			situation.returnStamina = dto.return_stamina;

			foreach (QuestStartWavesResponseData wave in dto.waves)
			{
				enemyWaves.Add(Network.QuestStartHelper.CreateWaveData(wave));
			}

			// BIGBOSS戦リトライ時のシチュエーションの修正
			foreach (Game.BattleWaveData w in this.enemyWaves)
			{
				// Any wave with at least one big boss forces turn counting on, even when the stage
				// data left it off.
				if (w.bigBosses != null && w.bigBosses.Count > 0)
				{
					this.situation.isTurnCountBattle = true;
					break;
				}
			}

			// Party size is 3 with a supporter and 4 without, capped by the length of deck_cards.
			// Empty slots are skipped, and each added character gets the next free index. Example:
			// with a supporter and deck [A, empty, B, C], A gets 0, B gets 1 and the supporter
			// gets 2; C is never read.
			int count = isSupporterType ? 3 : 4;
			count = UnityEngine.Mathf.Min(count, dto.deck_cards.Length);
			// 仲間をとる
			for (int i = 0; i < count; ++i)
			{
				if (dto.deck_cards[i] == null || dto.deck_cards[i].main == null || string.IsNullOrEmpty(dto.deck_cards[i].main.card_id))
				{
					continue;
				}

                characters.Add(Network.QuestStartHelper.CreateCharacterData(dto.deck_cards[i], characters.Count));
			}
            // サポートを最後に入れる
            if (isSupporterType)
            {
                characters.Add(Network.QuestStartHelper.CreateCharacterData(dto.supporter, characters.Count));
            }

            // 背景
            background = Network.QuestStartHelper.CreateBackgroundData(dto.stage_model);

			// Both SetByResponse overloads return this, so creation and filling can be chained.
			return this;
		}

		/// <summary>
		/// 情報の整合性を確認する
		/// </summary>
		public bool IsInvalid()
		{
			// Invalid when token or stageId is empty, or when characters or enemyWaves is empty as
			// judged by Utility.IsNullOrEmpty.
			if (string.IsNullOrEmpty(token) == true || string.IsNullOrEmpty(stageId) == true || Utility.IsNullOrEmpty(characters) == true || Utility.IsNullOrEmpty(enemyWaves) == true)
			{
				return true;
			}

			return false;
		}

		public void SetMockData()
		{
		}

	} //class QuestStartInfo

} //namespace Network
