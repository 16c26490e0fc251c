/*
 * Wraps grade master data so that the grade fields are read straight from the stored response on
 * each access, and builds a typed sub-condition only when the data carries one.
 */
using UnityEngine;

namespace Network
{
	public class GradeInfo
	{
		public GradeInfo (Dalnomex.Api.GradeMasterResponseData data)
		{
			this.data = data;

			// subCondition stays null when the sub-condition is absent or its type string is null
			// or empty, so callers must check it before use.
			if (data.sub_condition != null && !string.IsNullOrEmpty (data.sub_condition.type)) {
				subCondition = new GradeSubConditionInfo (data.sub_condition);
			}
		}

		private Dalnomex.Api.GradeMasterResponseData data { get; set; }

		public string gradeId {
			get { return data.grade_id; }
		}
		public string name {
			get { return data.name;	}
		}
		public int point {
			get { return data.point; }
		}
		public Dalnomex.Api.RewardDto rewards {
			get { return data.rewards; }
		}
		public int sequence {
			get { return data.sequence;	}
		}
		public GradeSubConditionInfo subCondition { get; private set; }
		public int needPoint {
			get { return data.need_point; }
		}
	}
	public class GradeSubConditionInfo
	{
		public GradeSubConditionInfo(Dalnomex.Api.GradeSubConditionResponseData data)
		{
			this.data = data;

			// The type string is parsed once into the enum here; the other values are read from
			// the stored data on each access.
			type = GameEnumExtend.Parse<GameEnum.SubConditionType>(data.type);
		}

		private Dalnomex.Api.GradeSubConditionResponseData data { get; set; }

		public GameEnum.SubConditionType type { get; private set; }
		public int count {
			get { return data.count;}
		}
		public string characterId {
			get { return data.character_id; }
		}
		public string gradeId {
			get{ return data.grade_id; }
		}
		public string description {
			get{ return data.description; }
		}
	}
}
