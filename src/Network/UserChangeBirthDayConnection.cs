using System;
using System.Collections;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Sets the player's birthday (yyyy-MM-dd). A birthday the server refuses (invalid) goes to
	/// onInvalid instead of the error dialog; the action it is given ends the connection.
	/// </summary>
	public class UserChangeBirthDayConnection : AbstractDalnomexApiConnection<UserChangeBirthdayResponseDto>
	{
		private Action<Action> _onInvalid;

		public UserChangeBirthDayConnection(string birthday, ConnectionSuccess OnSuccess, Action<Action> onInvalid) : base(OnSuccess)
		{
			_onInvalid = onInvalid;
			AddApiMethod(UserChangeBirthdayRequest.CreateAPI(birthday, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			SetUpdateableApi(UpdateableApi.UserBase, 0);
			Execute(true, false);
		}

		protected override IEnumerator OnDalnomexError(DalnomexConnectionError error)
		{
			if (_onInvalid != null && error.Code == NetworkErrorDefine.INVALID)
			{
				_onInvalid(() => state = State.CANCEL);
				yield break;
			}
			yield return base.OnDalnomexError(error);
		}
	}
}
