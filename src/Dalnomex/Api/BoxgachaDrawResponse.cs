/*
 * Response handler that passes the boxgachaDraw field of a DalnomexResponseDto to the callback
 * given at construction, and does nothing when that callback is null.
 */
namespace Dalnomex.Api
{
	public class BoxgachaDrawResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<BoxgachaDrawResponseDto> _onSuccess;

		public BoxgachaDrawResponse(System.Action<BoxgachaDrawResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.boxgachaDraw);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
