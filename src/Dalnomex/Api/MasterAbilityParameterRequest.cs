/*
 * Builds the request and response pair for the "ability_parameter" master, keyed by the hash
 * carried in the caller's dto.
 */
using TalsaRa.Proteus;
using System;
namespace Dalnomex.Api
{
	public class MasterAbilityParameterRequest : MasterRequest
	{
		public override string key
		{
			get
			{
				return "ability_parameter";
			}
		}
		public MasterAbilityParameterRequest(string hash) : base(hash)
		{
		}
		/// <summary>
		/// A null dto throws at dto.hash. The same dto object goes to the response, whose
		/// OnMasterUpdated writes new data into it in place.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(AbilityParameterMasterResponseDto dto, Action<AbilityParameterMasterResponseDto> onSuccess)
		{
			MasterAbilityParameterRequest request = new MasterAbilityParameterRequest(dto.hash);
			MasterAbilityParameterResponse response = new MasterAbilityParameterResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
