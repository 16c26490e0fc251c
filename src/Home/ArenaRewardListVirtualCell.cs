/*
 * Holds the data behind one row of the grade reward list: a grade from Network.GradeInfo plus the
 * player's current grade detail, from which it derives whether this grade and its first-clear
 * bonus are cleared. Its getters turn missing rewards or sub-condition data into null or an empty
 * string for ArenaRewardListRealCell.
 */
namespace Home
{
	/// <summary>
	/// アリーナ段位報酬情報一覧の仮想情報セル
	/// </summary>
	public class ArenaRewardListVirtualCell : TalsaRa.ListVirtualCellBase
	{
		#region Property / Field

		/// <summary>
		/// 段位情報
		/// </summary>
		public Network.GradeInfo info;

		/// <summary>
		/// 現在段位詳細情報
		/// </summary>
		private ArenaTopDisplay.GradeDetail _currentGradeDetail;

		#endregion

		#region Constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="index">ソートインデックス</param>
		/// <param name="info">段位情報</param>
		/// <param name="detail">現在段位詳細情報</param>
		public ArenaRewardListVirtualCell(int index, Network.GradeInfo info, ArenaTopDisplay.GradeDetail detail)
		{
			this.Index = index;
			this.info = info;
			this._currentGradeDetail = detail;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// 段位クリア状態取得
		/// </summary>
		public bool IsClearedGrade
		{
			// Cleared when this grade's sequence is at or below the current one; with a current
			// sequence of 5, grades 1 to 5 count as cleared and 6 does not.
			get { return info.sequence <= _currentGradeDetail.GradeSequence; }
		}

		/// <summary>
		/// 初回ボーナスクリア状態取得
		/// </summary>
		public bool IsClearedSubCondition
		{
			get
			{
				// Only the grade right after the current one takes its bonus state from the
				// detail's flag; any other grade's bonus counts as cleared exactly when the grade
				// itself is.
				if ((_currentGradeDetail.nextGradeInfo != null) &&
					(info.sequence == _currentGradeDetail.nextGradeInfo.sequence))
				{
					return _currentGradeDetail.IsClearedNextSubCondition;
				}
				else
				{
					return IsClearedGrade;
				}
			}
		}

		/// <summary>
		/// 段位報酬情報取得
		/// </summary>
		public Dalnomex.Api.RewardNormalResponseData Rewards
		{
			get
			{
				// Null here is what UpdateItemIcon treats as a grade with no rewards, showing the
				// base sprite in every slot.
				if (info.rewards == null)
				{
					return null;
				}
				else
				{
					return info.rewards.normal;
				}
			}
		}

		/// <summary>
		/// 初回ボーナス説明文取得
		/// </summary>
		public string SubConditionDesription
		{
			get
			{
				if (info.subCondition == null)
				{
					return string.Empty;
				}
				else
				{
					return info.subCondition.description;
				}
			}
		}

		#endregion
	}
}
