/*
 * Passes data.bannerGet to the callback stored at construction, and only when that callback is not
 * null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class BannerGetResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<BannerGetResponseDto> _onSuccess;
        // Constructor
        public BannerGetResponse(Action<BannerGetResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.bannerGet);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
