/*
 * Creates the request and response pair for the "area" master from the hash in the caller's dto.
 */
using TalsaRa.Proteus;
using System;
namespace Dalnomex.Api
{
	public class MasterAreaRequest : MasterRequest
	{
		public override string key
		{
			get
			{
				return "area";
			}
		}
		public MasterAreaRequest(string hash) : base(hash)
		{
		}
		/// <summary>
		/// Throws on a null dto. The dto is shared with the response rather than copied.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(AreaMasterResponseDto dto, Action<AreaMasterResponseDto> onSuccess)
		{
			MasterAreaRequest request = new MasterAreaRequest(dto.hash);
			MasterAreaResponse response = new MasterAreaResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
