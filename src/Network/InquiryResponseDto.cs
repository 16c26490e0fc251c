/*
 * Inquiry reply reduced to one success flag, which InquiryResponse hands to its callback.
 */
using TalsaRa;

namespace Network
{
    /// <summary>
    /// お問い合わせAPIのレスポンスのDTO
    /// </summary>
    [System.Serializable]
    public class InquiryResponseDto : ProteusAPIDto
    {
        public bool success { get; set; }
    }
}
