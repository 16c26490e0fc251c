/*
 * Builds the "campaign" master request from the dto's hash and wraps it with a
 * MasterCampaignResponse in one ApiMethod.
 */
using TalsaRa.Proteus;
using System;
namespace Dalnomex.Api
{
	public class MasterCampaignRequest : MasterRequest
	{
		public override string key
		{
			get
			{
				return "campaign";
			}
		}
		public MasterCampaignRequest(string hash) : base(hash)
		{
		}
		/// <summary>
		/// A null dto throws at dto.hash, before anything is built.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(CampaignMasterResponseDto dto, Action<CampaignMasterResponseDto> onSuccess)
		{
			MasterCampaignRequest request = new MasterCampaignRequest(dto.hash);
			MasterCampaignResponse response = new MasterCampaignResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
