/*
 * Packs training records, each naming a character, frame and training, with a time record of a
 * ulong start and an int shortcut. Also defines a handler that delivers the whole training list to
 * a caller's callback.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserTrainingResponseDto
	{
		[MessagePackMember(0)]
		public UserTrainingTrainingResponseData[] training;
	}
	[Serializable]
	public class UserTrainingTrainingResponseData
	{
		[MessagePackMember(0)]
		public string character_id;

		[MessagePackMember(1)]
		public string frame_id;

		[MessagePackMember(2)]
		public string training_id;

		[MessagePackMember(3)]
		public UserTrainingTrainingTimeResponseData time;
	}
	[Serializable]
	public class UserTrainingTrainingTimeResponseData
	{
		[MessagePackMember(0)]
		public ulong start;

		[MessagePackMember(1)]
		public int shortcut;
	}

	/// <summary>
	/// Hands data.userTraining to the callback.
	/// </summary>
	public class UserTrainingResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<UserTrainingResponseDto> _onSuccess;

		public UserTrainingResponse(Action<UserTrainingResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		/// <summary>
		/// Does nothing when no callback is set. Otherwise data is dereferenced, so a null envelope
		/// throws.
		/// </summary>
		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				_onSuccess(data.userTraining);
			}
		}

		/// <summary>
		/// Returns null, unlike the Master responses, which return an empty envelope.
		/// </summary>
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
