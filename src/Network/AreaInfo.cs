/*
 * Presents one area from master data and decides whether it can be shown and entered. The
 * constructor copies stage IDs per difficulty and builds the event option. The event checks
 * combine area type, display type and key item, while IsChallengeable joins the general conditions
 * with the guerrilla term check. Stage lookups and key counts come from DalnomexDataManager's
 * master and user data.
 */
using Dalnomex.Api;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// エリアの情報.
	/// </summary>
	public class AreaInfo
	{
		#region プロパティ

		private AreaMasterResponseData dto { get; set; }

		/// <summary>
		/// エリアID.
		/// </summary>
		public string areaId
		{
			get { return this.dto.area_id; }
		}

		/// <summary>
		/// エリア名.
		/// </summary>
		public string name
		{
			get { return this.dto.name; }
		}

		/// <summary>
		/// サブタイトル.
		/// </summary>
		public string subTitle
		{
			get { return this.dto.sub_title; }
		}

		/// <summary>
		/// 表示順.
		/// </summary>
		public int sequence
		{
			get { return this.dto.sequence; }
		}

		/// <summary>
		/// 受注条件.
		/// </summary>
		public ConditionDto conditions
		{
			get { return this.dto.conditions; }
		}

		public string background
		{
			get { return this.dto.background; }
		}

		/// <summary>
		/// エリアのタイプ
		/// </summary>
		public GameEnum.AreaType type
		{
			get { return this.dto.type; }
		}

		/// <summary>
		/// ロック時に表示するかどうか
		/// </summary>
		public bool isHideLock
		{
			get { return this.dto.is_hide_lock; }
		}

		/// <summary>
		/// 開催期間を持っているかどうか
		/// </summary>
		public bool hasEventTermCondition
		{
			get
			{
				// True only when an event option, its guerrilla section and at least one term all
				// exist; terms with zero start and end were already filtered out.
				return this.eventOption != null &&
				this.eventOption.guerrilla != null &&
				this.eventOption.guerrilla.terms.Count > 0;
			}
		}

		/// <summary>
		/// 必要鍵ID
		/// </summary>
		public string keyItemId
		{
			get { return this.dto.key_item_id; }
		}

		#endregion


		/// <summary>
		/// 難易度ごとのステージIDリスト.
		/// </summary>
		/// <value>The stage identifiers.</value>
		public Dictionary<GameEnum.Difficulty, List<string>> stageIds;

		/// <summary>
		/// イベント用のオプション
		/// </summary>
		public AreaEventOptionInfo eventOption { get; private set; }
		public string eventDescription { get; private set; }

		/// <summary>
		/// サポートキャラなし時ボーナス率 0-100 (%)
		/// </summary>
		public float noSupportBonus
		{
			get
			{
				// Converts a percent to a fraction, e.g. 25 becomes 0.25; zero or negative values
				// give 0.
				return (dto.no_support_bonus > 0) ? (dto.no_support_bonus / 100f) : 0f;
			}
		}

		public AreaInfo(AreaMasterResponseData dto)
		{
			this.dto = dto;

			// A difficulty key is added only when the response has a list for it, so HasStage must
			// check for the key before counting.
			this.stageIds = new Dictionary<GameEnum.Difficulty, List<string>>();
			if (this.dto.stages != null)
			{
				if (this.dto.stages.NORMAL != null)
				{
					var resource = new List<string>();
					foreach (var re in this.dto.stages.NORMAL)
					{
						resource.Add(re);
					}
					this.stageIds.Add(GameEnum.Difficulty.NORMAL, resource);
				}

				if (this.dto.stages.HARD != null)
				{
					var resource = new List<string>();
					foreach (var re in this.dto.stages.HARD)
					{
						resource.Add(re);
					}
					this.stageIds.Add(GameEnum.Difficulty.HARD, resource);
				}

				if (this.dto.stages.HELL != null)
				{
					var resource = new List<string>();
					foreach (var re in this.dto.stages.HELL)
					{
						resource.Add(re);
					}
					this.stageIds.Add(GameEnum.Difficulty.HELL, resource);
				}
			}

			// Set to empty first so that it is not null when the response has no event option.
			eventDescription = string.Empty;

			if (dto.event_option != null)
			{
				eventDescription = dto.event_option.description;
			}

			// The description above is kept for any area type, but the option object is built only
			// for types other than UNKNOWN and TUTORIAL, so eventOption can be null while
			// eventDescription is filled.
			if (dto.event_option != null && this.type != GameEnum.AreaType.UNKNOWN && this.type != GameEnum.AreaType.TUTORIAL)
			{
				this.eventOption = new AreaEventOptionInfo(dto.event_option);
			}
		}

		/// <summary>
		/// 指定した難易度にステージが用意されているかどうか
		/// </summary>
		public bool HasStage(GameEnum.Difficulty diff)
		{
			if (!this.stageIds.ContainsKey(diff))
			{
				return false;
			}

			return this.stageIds[diff].Count > 0;
		}

		/// <summary>
		/// 受注できるかどうか
		/// </summary>
		public bool IsChallengeable()
		{
			// Both the general conditions and the term check must pass; an area with no terms
			// passes the second part.
			return (DalnomexConditionUtility.CheckCondition(this.conditions) && CheckEventTermCondition());
		}

		/// <summary>
		/// 表示できるかどうか
		/// </summary>
		public bool IsShowable()
		{
			// 条件データがnullの場合以下の条件をみないように
			if (this.conditions == null)
			{
				return true;
			}
			else
			{
				// Only one condition is evaluated: a time condition takes precedence, and its
				// result is returned without looking at the day-of-week condition.
				if (DalnomexConditionUtility.HasTimeCondition(this.conditions))
				{
					return DalnomexConditionUtility.CheckCondition(this.conditions.time);
				}
				if (DalnomexConditionUtility.HasDayOfWeekCondition(this.conditions))
				{
					return DalnomexConditionUtility.CheckCondition(this.conditions.day_of_week);
				}
			}

			return true;
		}

		public Dalnomex.Api.RewardDto GetClearReward(GameEnum.Difficulty diff)
		{
			var masterInfo = DalnomexDataManager.GetMaster();
			var list = masterInfo.GetStages(this.areaId, diff);
			if (list == null || list.Count == 0)
			{
				return null;
			}

			// The clear reward is the first-time reward of the last stage in the list, e.g. index
			// 2 when there are three stages.
			var lastIndex = list.Count - 1;
			return list[lastIndex].firstTimeRewards;
		}

		/// <summary>
		/// 開催期間条件をチェック
		/// </summary>
		/// <returns></returns>
		public bool CheckEventTermCondition()
		{
			if (!this.hasEventTermCondition)
			{
				return true;
			}

			foreach (var term in this.eventOption.guerrilla.terms)
			{
				if (DalnomexDataManager.GetTimeInfo().IsTargetInside(term.start, term.end))
				{
					return true;
				}
			}

			return false;
		}

		public bool IsQuestEvent()
		{
			if (this.type != GameEnum.AreaType.EVENT)
			{
				return false;
			}

			// Normal, daily and gate events are told apart by the option's display type; without
			// an option none of these checks pass.
			if (this.eventOption == null || this.eventOption.displayType != GameEnum.AreaEventDisplayType.NORMAL)
			{
				return false;
			}

			return true;
		}

		public bool IsDailyEvent()
		{
			if (this.type != GameEnum.AreaType.EVENT)
			{
				return false;
			}

			if (this.eventOption == null || this.eventOption.displayType != GameEnum.AreaEventDisplayType.DAILY)
			{
				return false;
			}

			// A daily event counts only when it needs no key item, while the gate variant below
			// requires one.
			return string.IsNullOrEmpty(this.keyItemId);
		}

		public bool IsDailyGateEvent()
		{
			if (this.type != GameEnum.AreaType.EVENT)
			{
				return false;
			}

			if (this.eventOption == null || this.eventOption.displayType != GameEnum.AreaEventDisplayType.KEY_DAILY)
			{
				return false;
			}

			return !string.IsNullOrEmpty(this.keyItemId);
		}

		public bool HasChallengeableGateStage(GameEnum.Difficulty diff)
		{
			if (!IsDailyGateEvent() || !IsChallengeable())
			{
				return false;
			}

			var masterInfo = DalnomexDataManager.GetMaster();
			var list = masterInfo.GetStages(this.areaId, diff);
			if (list == null || list.Count == 0)
			{
				return false;
			}

			var userKey = DalnomexDataManager.GetUser().GetUserKeyItem(this.keyItemId);
			if (userKey == null || userKey.quantity == 0)
			{
				return false;
			}

			// Passes if any stage needs no more keys than the user holds, e.g. 2 keys with stages
			// needing 1 and 3 gives true.
			return list.Exists((stage) =>
			{
				return userKey.quantity >= stage.keyQuantity;
			});
		}
	}
}
