/*
 * Hands the supporterCheck field of a shared DalnomexResponseDto to a SupporterCheckResponseDto
 * callback. With no callback set, OnSuccess does nothing, and DebugResponse always returns null.
 */
using System;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class SupporterCheckResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<SupporterCheckResponseDto> _onSuccess;
		public SupporterCheckResponse(System.Action<SupporterCheckResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			if (_onSuccess != null) _onSuccess(data.supporterCheck);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
