/*
 * Inquiry response method that passes only the dto's success flag to the callback, not the dto
 * itself.
 */
using System;
using TalsaRa.Proteus;

namespace Network
{
    /// <summary>
    /// お問い合わせAPIのレスポンスメソッド定義
    /// </summary>
    public class InquiryResponse : IApiResponseMethod<InquiryResponseDto>
    {
        System.Action<bool> _onSuccess;

        public InquiryResponse(System.Action<bool> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(InquiryResponseDto data)
        {
            // A null callback means the reply is ignored.
            if (_onSuccess != null)
            {
                _onSuccess(data.success);
            }
        }

        /// <summary>
        /// There is no debug reply; this returns null.
        /// </summary>
        public InquiryResponseDto DebugResponse()
        {
            return null;
        }
    }
}
