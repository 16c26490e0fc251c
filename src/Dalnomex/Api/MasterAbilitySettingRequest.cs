/*
 * Pairs a request keyed "ability_setting" with the matching response handler, using the hash from
 * the caller's dto.
 */
using TalsaRa.Proteus;
using System;
namespace Dalnomex.Api
{
	public class MasterAbilitySettingRequest : MasterRequest
	{
		public override string key
		{
			get
			{
				return "ability_setting";
			}
		}
		public MasterAbilitySettingRequest(string hash) : base(hash)
		{
		}
		/// <summary>
		/// dto is read for its hash, so a null dto throws here. The response receives that same
		/// object, so updates reach the caller's copy.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(AbilitySettingMasterResponseDto dto, Action<AbilitySettingMasterResponseDto> onSuccess)
		{
			MasterAbilitySettingRequest request = new MasterAbilitySettingRequest(dto.hash);
			MasterAbilitySettingResponse response = new MasterAbilitySettingResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
