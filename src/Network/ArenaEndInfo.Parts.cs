/*
 * Builds arena grade state from the before or after part of a battle-end response, resolving the
 * grade and the next grade from master data.
 */
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// アリーナGrade情報
	/// </summary>
	public class ArenaEndGradeInfo
	{
		public ArenaEndGradeInfo(Dalnomex.Api.ArenaEndUserGradeAfterResponseData data)
		{
			this.gradeId = data.grade_id;
			// Order matters here: gradeId must be set before grade is read, and nextGrade must be
			// set before the point object, whose constructor reads isMaxGrade, grade and
			// nextGrade.
			this.nextGrade = DalnomexDataManager.GetMaster().GetNextGrade(this.grade);
			this.point = new ArenaGradePointInfo(this, data.point);

			// A sub condition is kept only when its type string is non-empty; otherwise
			// subcondition stays null.
			if (data.sub_condition != null && string.IsNullOrEmpty(data.sub_condition.type) == false)
			{
				this.subcondition = new ArenaGradeSubConditionInfo(data.sub_condition);
			}
		}
		public ArenaEndGradeInfo(Dalnomex.Api.ArenaEndUserGradeBeforeResponseData data)
		{
			this.gradeId = data.grade_id;
			this.nextGrade = DalnomexDataManager.GetMaster().GetNextGrade(this.grade);
			this.point = new ArenaGradePointInfo(this, data.point);

			if (data.sub_condition != null && string.IsNullOrEmpty(data.sub_condition.type) == false)
			{
				this.subcondition = new ArenaGradeSubConditionInfo(data.sub_condition);
			}
		}

		/// <summary>
		/// グレードID
		/// </summary>
		public string gradeId { get; private set; }
		/// <summary>
		/// サブ条件
		/// </summary>
		public ArenaGradeSubConditionInfo subcondition { get; private set; }


		private GradeInfo _grade { get; set; }
		/// <summary>
		/// グレード
		/// </summary>
		public GradeInfo grade
		{
			get
			{
				// The grade is looked up once and cached; a null result is looked up again on the
				// next read.
				if (_grade == null)
				{
					_grade = DalnomexDataManager.GetMaster().GetGradeInfo(this.gradeId);
				}
				return _grade;
			}
		}

		/// <summary>
		/// ポイント
		/// </summary>
		public ArenaGradePointInfo point { get; private set; }

		/// <summary>
		/// 最大グレードか
		/// </summary>
		public bool isMaxGrade { get { return nextGrade == null; } }

		/// <summary>
		/// 次のGradeInfo
		/// </summary>
		public GradeInfo nextGrade { get; private set; }
	}
}
