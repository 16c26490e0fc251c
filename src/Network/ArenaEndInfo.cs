/*
 * Assembles the arena battle result screen data from the server response plus values the client
 * held before the battle. The constructor builds before and after grade info, matches each
 * returned card to its character result, and keeps the fixed user characters.
 * RandomPickPlayerCharacter and GetIntimacyUpCharacters then read those members. PreArenaEndDto
 * captures luna, stamina and follow limit from the current user when it is created.
 */
using Game;
using Dalnomex.Api;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Network
{
	/// <summary>
	/// アリーナ戦闘結果情報
	/// </summary>
	public class ArenaEndInfo
	{
		#region プロパティ

		/// <summary>
		/// 報酬情報
		/// </summary>
		public Dalnomex.Api.RewardDto promotionRewards { get; private set; }
		/// <summary>
		/// 報酬情報
		/// </summary>
		public Dalnomex.Api.RewardDto battleRewards { get; private set; }
		/// <summary>
		/// 背景情報
		/// </summary>
		public BattleBackgroundInfo background;

		/// <summary>
		/// 戦闘前取得データ
		/// </summary>
		public PreArenaEndDto preData { get; private set; }

		/// <summary>
		/// ミッションチェック結果
		/// </summary>
		public MissionCheckResponseDto missionCheck { get; private set; }

		/// <summary>
		/// 戦闘結果前のデータ
		/// </summary>
		public ArenaEndGradeInfo beforeGradeInfo { get; private set; }

		/// <summary>
		/// 戦闘結果後のデータ
		/// </summary>
		public ArenaEndGradeInfo afterGradeInfo { get; private set; }

		/// <summary>
		/// ユーザー情報
		/// </summary>
		public BattleEndUserInfo user { get; private set; }

		/// <summary>
		/// キャラクター情報
		/// </summary>
		public List<BattleEndMemberInfo> members { get; private set; }

		/// <summary>
		/// 戦闘結果ステータス
		/// </summary>
		public GameEnum.BattleEndType status { get; private set; }

		/// <summary>
		/// 報酬
		/// </summary>
		public RewardDto rewards { get; private set; }

		/// <summary>
		/// ライバル情報
		/// </summary>
		public ArenaRivalInfo rival { get; private set; }

		/// <summary>
		/// ライバルステータス
		/// </summary>
		public GameEnum.SupporterStatus rivalStatus { get; private set; }

		/// <summary>
		/// ライバルの演習中の平均Lv
		/// </summary>
		public int rivalAverageLevel { get; private set; }

		/// <summary>
		/// インゲームにて固定で使用されるかもしれないキャラクターのプレファブ情報リスト
		/// </summary>
		private List<BattleCharacterInfo> fixedUserCharacters { get; set; }

		/// <summary>
		/// 相手がフォロー外か
		/// </summary>
		public bool isRivalFriendRequest
		{
			// True when a rival exists and its status is FOLLOWER or UNRELATED.
			get { return rival != null && (rivalStatus == GameEnum.SupporterStatus.FOLLOWER || rivalStatus == GameEnum.SupporterStatus.UNRELATED); }
		}

		/// <summary>
		/// グレードが上がったか
		/// </summary>
		public bool isGradeUp 
		{
			get 
			{
				if (beforeGradeInfo == null || afterGradeInfo == null) { return false; }
				// A grade-up means the grade ID changed and the new ID is not empty; a missing
				// before or after record gives false.
				return (beforeGradeInfo.gradeId != afterGradeInfo.gradeId) && !string.IsNullOrEmpty(afterGradeInfo.gradeId); 
			} 
		}

		public ulong loginTime { get; private set; }
		public ulong nextLoginTime { get; private set; }

		#endregion

		public ArenaEndInfo(ArenaEndResponseDto dto, GameEnum.BattleEndType endType, PreArenaEndDto preData, 
			MissionCheckResponseDto missionCheck, BattleBackgroundInfo background, ReadOnlyCollection<BattleCharacterInfo> fixedCharacters, ulong loginTime, ulong nextLoginTime)
		{
			this.loginTime = loginTime;
			this.nextLoginTime = nextLoginTime;
			this.promotionRewards = dto.promotion_rewards;
			this.battleRewards = dto.battle_rewards;
			this.preData = preData;
			this.missionCheck = missionCheck;
			this.background = background;
			this.beforeGradeInfo = new ArenaEndGradeInfo(dto.user.grade.before);
			this.afterGradeInfo = new ArenaEndGradeInfo(dto.user.grade.after);
			this.status = endType;

			this.user = new BattleEndUserInfo(dto.user);

			members = new List<BattleEndMemberInfo>();
			// Each card is paired with the first character result whose character_id equals the
			// master character of the user's card; cards with no match are left out.
			for (int i = 0; i < dto.card.Length; i++)
			{
				var card = dto.card[i];
				ArenaEndCharacterResponseData character = null;
				for (int j = 0; j < dto.character.Length; j++)
				{
					if( DalnomexDataManager.GetUser().GetUserCard(card.user_card_id).masterCard.characterId == dto.character[j].character_id)
					{
						character = dto.character[j];
						break;
					}
				}
				
				if (card != null && character != null)
				{
					this.members.Add(new BattleEndMemberInfo(card, character));
				}
			}
			// Pads the list with nulls up to four entries, e.g. two matches give two members and
			// two nulls; longer lists are not trimmed, so readers must skip null slots.
			for (int i = members.Count; i < 4; i++)
			{
				this.members.Add(null);
			}

			// Only user-side characters are kept, because the random pick below looks up models
			// and voices among them.
			this.fixedUserCharacters = new List<BattleCharacterInfo>();
			for (int i = 0; i < fixedCharacters.Count; i++)
			{
				if (fixedCharacters[i].isUser)
				{
					this.fixedUserCharacters.Add(fixedCharacters[i]);
				}
			}

			this.rivalStatus = dto.rival_status;
			// rival and rivalAverageLevel stay at null and 0 when the response has no rival.
			if (dto.rival != null)
			{
				this.rival = new ArenaRivalInfo(dto.rival);
				this.rivalAverageLevel = dto.rival.average_level;
			}
		}

		/// <summary>
		/// 勝敗演出用のキャラクターをランダムに選ぶ
		/// </summary>
		/// <returns></returns>
		public Tuple<UserCharacterInfo, List<string>, string> RandomPickPlayerCharacter(bool isWin)
		{
			// 候補リスト作成
			List<BattleEndMemberInfo> candidate = new List<BattleEndMemberInfo>();
			this.members.ForEach(c =>
			{
				// A candidate must be a non-null, non-supporter member whose character ID matches
				// one of the fixed user characters.
				if (c != null && 
					c.isSupporter == false && 
					this.fixedUserCharacters.Exists(bc =>
					{
						return DalnomexResourceDefine.CharacterModel.GetCharacterId(bc.characterSetId) == c.characterId;
					}))
				{
					candidate.Add(c);
				}
			});
			if (candidate.Count == 0)
			{
				// When there is no candidate, the method returns a tuple of three nulls rather
				// than null itself.
				return new Tuple<UserCharacterInfo, List<string>, string>(null, null, null);
			}

			// ランダムチョイス！
			int index = UnityEngine.Random.Range(0, candidate.Count);
			// Random.Range with ints excludes the upper bound, so the index stays within the
			// candidate list.
			BattleEndMemberInfo data = candidate[index];
			BattleCharacterInfo battleCharacterInfo = this.fixedUserCharacters.Find(c =>
			{
				return DalnomexResourceDefine.CharacterModel.GetCharacterId(c.characterSetId) == data.characterId;
			});
			// The voice comes from the matched fixed character, picking the win or lose scene
			// according to isWin.
			string voice = battleCharacterInfo.voice.GetVoice(isWin ? GameEnum.BattleVoiceScene.boss_win: GameEnum.BattleVoiceScene.boss_lose);
			UserCharacterInfo userCharacterInfo = data.card.userCharacter;
			// The model list holds the dress resources, then the character's animal entry, then a
			// weapon resource. When the master card has no weapon resource, it falls back to one
			// derived from the character ID and the card rarity.
			List<string> models = userCharacterInfo.GetDressResourceIds();
			models.Add(TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterDefine().GetCharacterDataByID(userCharacterInfo.characterId).animal);
			if (string.IsNullOrEmpty(data.card.masterCard.weaponResourceId) == false)
			{
				models.Add(data.card.masterCard.weaponResourceId);
			}
			else
			{
				// 武器データに無い場合はキャラクターとレアリティから取得する
				models.Add(DalnomexResourceDefine.CharacterModel.GetWeaponResourceId(userCharacterInfo.characterId, data.card.masterCard.rarity));
			}
			return new Tuple<UserCharacterInfo, List<string>, string>(userCharacterInfo, models, voice);
		}

		/// <summary>
		/// 親密度が上がったキャラクター
		/// </summary>
		/// <returns></returns>
		public List<Tuple<string, int, int>> GetIntimacyUpCharacters()
		{
			var ret = new List<Tuple<string, int, int>>();
			this.members.ForEach(e => 
			{
				if (e != null && e.isSupporter == false)
				{
					if (e.intimacyBefore.level != e.intimacyAfter.level)
					{
						// Each entry is the character ID, the level before and the level after;
						// supporters and unchanged levels are left out.
						ret.Add(new Tuple<string, int, int>(e.characterId, e.intimacyBefore.level, e.intimacyAfter.level));
					}
				}
			});
			return ret;
		}
	}

	/// <summary>
	/// サーバーから結果が来る前に取得できる情報
	/// </summary>
	public class PreArenaEndDto
	{
		/// <summary>
		/// The values are copied once, so later changes to the user data do not alter them; stamina
		/// holds the user's maxLifeCount and follow holds its followLimit.
		/// </summary>
		public PreArenaEndDto() 
		{
			IUserInfo userInfo = DalnomexDataManager.GetUser();
			luna = userInfo.luna;
			stamina = userInfo.maxLifeCount;
			follow = userInfo.followLimit;
		}
		public int luna { get; private set; }
		public int stamina { get; private set; }
		public int follow { get; private set; }
	}
}
