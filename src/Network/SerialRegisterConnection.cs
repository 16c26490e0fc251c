/*
 * Registers a serial code against a campaign's serialId. The campaign is kept so its name can
 * appear in the failure window. Errors whose code contains one of the invitation codes get a fixed
 * "not found" window and skip the base error handler. Any other error goes to the base handler
 * unchanged.
 */
using Dalnomex.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// キャンペーン コードの使用.
	/// </summary>
	public class SerialRegisterConnection : AbstractDalnomexApiConnection<SerialRegisterResponseDto>
	{
		/// <summary>
		/// Kept from the constructor for its name, which the failure message shows.
		/// </summary>
		private SerialCampaignInfo _campaign;

		//招待で発生するエラーコード
		private readonly List<string> _invitationErrorList = new List<string>{"serial.invalid",
																				NetworkErrorDefine.SERIAL_ALREADY_REGISTERED,
																				NetworkErrorDefine.SERIAL_EXPIRATION,
																				NetworkErrorDefine.SERIAL_LIMIT_PER_USER,
																				NetworkErrorDefine.SERIAL_TOTAL_USAGE_LIMIT};

		public SerialRegisterConnection(SerialCampaignInfo campaign, string serialCode, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			_campaign = campaign;
			AddApiMethod(SerialRegisterRequest.CreateAPI(campaign.serialId, serialCode, (dto) =>
			{
				_ResponseDto = dto;
			}, UPDATABLE_API_ID));
			Execute(true, false);
		}

		public override IEnumerator Connection(MonoBehaviour executer)
		{
			yield return executer.StartCoroutine(base.Connection(executer));

			if (state == State.CANCEL)
			{
				yield break;
			}

			//APIが成功
			if (state == State.NONE)
			{
			}
			else
			{
			}
		}

		/// <summary>
		/// This is a substring test. An error code such as "xx.serial.invalid" also matches,
		/// because it contains "serial.invalid". A null error, or an empty error code, goes
		/// straight to the base handler.
		/// </summary>
		protected override IEnumerator OnDalnomexError(DalnomexConnectionError error)
		{
			//招待コードのエラーは「コードが存在しない」を表示
			if (error != null &&
				!string.IsNullOrEmpty(error.Error.code) &&
				_invitationErrorList.Exists(code => error.Error.code.Contains(code)))
			{
				CreateCloseWindow(
					Localize.Get("serial.result_window.fail.title"),
					Localize.Get("serial.not_found", _campaign.name)
				);
				// Ends the handler here, so the base error handling is not run for these codes.
				yield break;
			}

			yield return base.OnDalnomexError(error);
		}
	}
}
