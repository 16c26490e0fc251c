/*
 * Null-tolerant wrapper over one serial campaign entry. With no DTO, serialId and name return
 * empty strings and end returns 0.
 */
namespace Network
{
	/// <summary>
	/// シリアル情報
	/// </summary>
	public class SerialCampaignInfo
	{
		// DTO
		private Dalnomex.Api.SerialListListResponseData _dto;

		public SerialCampaignInfo(Dalnomex.Api.SerialListListResponseData dto)
		{
			if (dto == null)
			{
				return;
			}
			_dto = dto;
		}

		/// <summary>
		/// シリアルID
		/// </summary>
		public string serialId
		{
			get
			{
				if (_dto == null)
				{
					return string.Empty;
				}
				return _dto.serial_id;
			}
		}

		/// <summary>
		/// シリアル名
		/// </summary>
		public string name
		{
			get
			{
				if (_dto == null)
				{
					return string.Empty;
				}
				return _dto.name;
			}
		}

		/// <summary>
		/// 期間の有無
		/// </summary>
		public bool HasTerm
		{
			get
			{
				return end != 0;
			}
		}

		/// <summary>
		/// 終了時刻
		/// </summary>
		public ulong end
		{
			get
			{
				// end comes from the first time condition. A missing DTO, conditions or time
				// array, or an empty time array, gives 0, which HasTerm reads as no term.
				if (_dto == null || _dto.conditions == null || _dto.conditions.time == null || _dto.conditions.time.Length == 0)
				{
					return 0;
				}
				return _dto.conditions.time[0].end;
			}
		}
	}
}
