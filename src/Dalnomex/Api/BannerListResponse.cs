/*
 * Forwards data.bannerList from a successful reply to the stored callback. With a null callback,
 * OnSuccess returns without reading data.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class BannerListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<BannerListResponseDto> _onSuccess;
        // Constructor
        public BannerListResponse(Action<BannerListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.bannerList);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
