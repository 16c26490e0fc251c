/*
 * Builds the event display options for an area from server data. AreaEventOptionInfo wraps the
 * option and, when one is present, its guerrilla section. AreaEventGuerrillaInfo turns the
 * guerrilla terms into AreaEventGuerrillaTimeInfo objects and finds the one that contains the
 * current time, using DalnomexDataManager's time info.
 */
using Dalnomex.Api;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// エリア一覧でイベント項目として表示するためのオプション情報
	/// </summary>
	public class AreaEventOptionInfo
	{
		private AreaEventOptionResponseData data;

		public AreaEventOptionInfo(AreaEventOptionResponseData data)
		{
			this.data = data;

			// guerrilla stays null when the response has none, so callers must check it.
			if (data.guerrilla != null)
			{
				this.guerrilla = new AreaEventGuerrillaInfo(data.guerrilla);
			}
		}

		public bool alwaysUnlock
		{ get { return data.always_unlock; } }

		public string description
		{ get { return data.description; } }

		public GameEnum.AreaEventDisplayType displayType
		{ get { return data.display_type; } }

		/// <summary>
		/// ゲリライベント期間についての情報
		/// </summary>
		public AreaEventGuerrillaInfo guerrilla { get; private set; }
	}

	/// <summary>
	/// ゲリライベント期間の情報
	/// </summary>
	public class AreaEventGuerrillaInfo
	{
		private AreaEventOptionGuerrillaResponseData dto;

		public AreaEventGuerrillaInfo(AreaEventOptionGuerrillaResponseData dto)
		{
			this.dto = dto;

			this.terms = new List<AreaEventGuerrillaTimeInfo>();
			if (dto.terms != null)
			{
				foreach (var item in dto.terms)
				{
					// Terms with both start and end at 0 are dropped, so a list holding only such
					// entries ends up empty.
					if (item.start == 0 && item.end ==0)
					{
						continue;
					}

					this.terms.Add(new AreaEventGuerrillaTimeInfo(item));
				}
			}
		}

		/// <summary>
		/// ゲリライベント開催期間
		/// </summary>
		public List<AreaEventGuerrillaTimeInfo> terms { get; private set; }

		public bool resetFirstTimeReward
		{ get { return dto.reset_first_time_reward; } }

		/// <summary>
		/// 現在開催中の期間を返す
		/// </summary>
		public AreaEventGuerrillaTimeInfo GetCurrentTerm()
		{
			// Terms are checked in list order and the first one that contains the current time
			// wins; null means no term is active.
			foreach (var term in this.terms)
			{
				if (DalnomexDataManager.GetTimeInfo().IsTargetInside(term.start, term.end))
				{
					return term;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// ゲリライベントの期間情報
	/// </summary>
	public class AreaEventGuerrillaTimeInfo
	{
		private AreaEventOptionGuerrillaTermsResponseData dto;

		public AreaEventGuerrillaTimeInfo(AreaEventOptionGuerrillaTermsResponseData dto)
		{
			this.dto = dto;
		}

		/// <summary>
		/// 開始日時
		/// </summary>
		public ulong start
		{
			get { return this.dto.start; }
		}

		/// <summary>
		/// 終了日時
		/// </summary>
		public ulong end
		{
			get { return this.dto.end; }
		}
	}
}
