/*
 * Wraps the arena info response for the home screen and derives grade progress from it. The
 * constructor converts the banners and the optional sub condition, then builds ArenaGradePointInfo
 * from itself, which reads the grade and next grade through master data.
 * ArenaGradeSubConditionInfo and ArenaGradePointInfo each accept either this response or the
 * battle-end grade data, so both screens share one shape.
 */
using Dalnomex.Api;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// アリーナ情報
	/// </summary>
	public class ArenaGetInfo
	{
		public ArenaGetInfo(ArenaGetInfoResponseDto dto)
		{
			// The response must be stored first, because the point object built at the end reads
			// isMaxGrade, grade and nextGrade through it.
			this.dto = dto;
			this.bannerList = new List<ArenaBannerInfo>();
			// bannerList is always created, and stays empty when the response has a null or empty
			// array.
			if (dto.banner_list != null && dto.banner_list.Length > 0)
			{
				foreach (var data in dto.banner_list)
				{
					this.bannerList.Add(new ArenaBannerInfo(data));
				}
			}
			if (dto.sub_condition != null && string.IsNullOrEmpty(dto.sub_condition.type) == false)
			{
				this.subCondition = new ArenaGradeSubConditionInfo(dto.sub_condition);
			}
			this.point = new ArenaGradePointInfo(this, dto.point);
		}

		private ArenaGetInfoResponseDto dto { get; set; }

		/// <summary>
		/// ガチャ回数
		/// </summary>
		public int gachaDrawCount
		{
			get { return this.dto.gacha_draw_count; }
		}

		/// <summary>
		/// 現在のグレードID
		/// </summary>
		public string gradeId
		{
			get { return this.dto.grade_id; }
		}

		/// <summary>
		/// 現在のグレード
		/// </summary>
		public GradeInfo grade
		{
			// Each read asks master data again, since nothing is cached here, unlike
			// ArenaEndGradeInfo.
			get { return DalnomexDataManager.GetMaster().GetGradeInfo(this.gradeId); }
		}

		/// <summary>
		/// 次のグレードID
		/// </summary>
		public string nextGradeId
		{
			get { return this.dto.next_grade_id; }
		}

		/// <summary>
		/// 次のグレード
		/// </summary>
		public GradeInfo nextGrade
		{
			get
			{
				// A null ID gives null, while isMaxGrade also treats an empty ID as the top grade.
				if (this.nextGradeId == null) { return null; }
				return DalnomexDataManager.GetMaster().GetGradeInfo(this.nextGradeId);
			}
		}

		/// <summary>
		/// アリーナトークン
		/// </summary>
		public string arenaToken
		{
			get { return this.dto.arena_token; }
		}

		/// <summary>
		/// ポイント
		/// </summary>
		public ArenaGradePointInfo point { get; private set; }

		/// <summary>
		/// 勝数
		/// </summary>
		public int win
		{
			get { return this.dto.win; }
		}

		/// <summary>
		/// 引き分け数
		/// </summary>
		public int draw
		{
			get { return this.dto.draw; }
		}

		/// <summary>
		/// 負数
		/// </summary>
		public int lose
		{
			get { return this.dto.lose; }
		}

		/// <summary>
		/// 最大グレードか
		/// </summary>
		public bool isMaxGrade { get { return string.IsNullOrEmpty(nextGradeId); } }

		/// <summary>
		/// ホームで使用するゲーム独自でハックした追加情報。広告バナー情報リスト。
		/// </summary>
		public List<ArenaBannerInfo> bannerList { get; private set;}

		/// <summary>
		/// サブ条件
		/// </summary>
		public ArenaGradeSubConditionInfo subCondition { get; private set; }
	}

	/// <summary>
	/// アリーナGradeポイント情報
	/// </summary>
	public class ArenaGradePointInfo
	{
		public ArenaGradePointInfo(ArenaGetInfo data, int point)
		{
			// At the top grade the constructor returns at once, leaving min, max and current at 0.
			if (data.isMaxGrade) { return; }
			// min is the current grade's point threshold and max is the next grade's, e.g.
			// thresholds 100 and 300 with 180 points place current between them.
			this.min = data.grade.point;
			this.max = data.nextGrade.point;
			this.current = point;
		}
		public ArenaGradePointInfo(ArenaEndGradeInfo data, int point)
		{
			// Same as above, fed from battle-end grade info whose nextGrade is resolved before
			// this runs.
			if (data.isMaxGrade) { return; }
			this.min = data.grade.point;
			this.max = data.nextGrade.point;
			this.current = point;
		}

		/// <summary>
		/// 現在
		/// </summary>
		public int current { get; set; }
		/// <summary>
		/// 最小
		/// </summary>
		public int min { get; set; }
		/// <summary>
		/// 最大
		/// </summary>
		public int max { get; set; }
	}

	/// <summary>
	/// ArenaGetInfo時とArenaEnd時の両方を受け取ってこの情報に格納する
	/// </summary>
	public class ArenaGradeSubConditionInfo
	{
		public ArenaGradeSubConditionInfo(ArenaGetInfoSubConditionResponseData dto)
		{
			// A null type string maps to NONE and any other string is parsed by
			// GameEnumExtend.Parse; the three constructors share this logic for their three
			// response shapes.
			this.type = (dto.type == null) ? GameEnum.SubConditionType.NONE : GameEnumExtend.Parse<GameEnum.SubConditionType>(dto.type);
			this.cleared = dto.cleared;
			this.currentStreak = dto.current_streak;
		}

		public ArenaGradeSubConditionInfo(ArenaEndUserGradeAfterSubConditionResponseData dto)
		{
			this.type = (dto.type == null) ? GameEnum.SubConditionType.NONE : GameEnumExtend.Parse<GameEnum.SubConditionType>(dto.type);
			this.cleared = dto.cleared;
			this.currentStreak = dto.current_streak;
		}
		public ArenaGradeSubConditionInfo(ArenaEndUserGradeBeforeSubConditionResponseData dto)
		{
			this.type = (dto.type == null) ? GameEnum.SubConditionType.NONE : GameEnumExtend.Parse<GameEnum.SubConditionType>(dto.type);
			this.cleared = dto.cleared;
			this.currentStreak = dto.current_streak;
		}

		/// <summary>
		/// タイプ
		/// </summary>
		public GameEnum.SubConditionType type { get; private set; }
		/// <summary>
		/// クリアしたか
		/// </summary>
		public bool cleared { get; private set; }
		/// <summary>
		/// クリア進捗数
		/// </summary>
		public int currentStreak { get; private set; }
	}

	/// <summary>
	/// ArenaGetInfoのホーム画像バナー情報取得処理は独自ハック
	/// </summary>
	public class ArenaBannerInfo
	{
		/// <summary>
		/// Keeps the banner entry and reads the ID and image path from it on access.
		/// </summary>
		public ArenaBannerInfo(ArenaGetInfoBannerListResponseData data)
		{
			this.data = data;
		}

		private ArenaGetInfoBannerListResponseData data { get; set; }

		/// <summary>
		/// バナーID
		/// </summary>
		public string bannerId { get { return data.banner_id; } }

		/// <summary>
		/// 画像パス
		/// </summary>
		public string imagePath { get { return data.image_path; } }
	}
}
