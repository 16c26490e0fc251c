/*
 * Wraps each entry of a serial list response in a SerialCampaignInfo. A null response or null list
 * leaves the list empty, so HasCampaign is false.
 */
namespace Network
{
	using System.Collections.Generic;

	/// <summary>
	/// シリアルナンバー情報
	/// </summary>
	public class SerialListInfo
	{
		// リスト
		private List<SerialCampaignInfo> _list = new List<SerialCampaignInfo>();

		public SerialListInfo(Dalnomex.Api.SerialListResponseDto dto)
		{
			if (dto == null)
			{
				return;
			}
			if (dto.list != null)
			{
				foreach (Dalnomex.Api.SerialListListResponseData campaign in dto.list)
				{
					// Entries keep the server's order.
					_list.Add(new SerialCampaignInfo(campaign));
				}
			}
		}

		/// <summary>
		/// シリアルキャンペーンリスト
		/// </summary>
		public List<SerialCampaignInfo> CampaignList { get { return _list; } }

		/// <summary>
		/// キャンペーンがあるか
		/// </summary>
		public bool HasCampaign { get { return _list.Count > 0; } }
	}
}
