/*
 * Shows an event's closing time in a balloon whose background widens to fit the text.
 */
using UnityEngine;
using TalsaRa;
using System;
using Network;

namespace Home.Event
{
    public class EventFinishedBalloon : MonoBehaviour
    {
        [SerializeField] private UISprite _baseSprite = null;
        [SerializeField] private UILabel _limitLabel = null;

        // 有効期限文言
        private static readonly string EXCHANGE_LIMIT_FORMAT_KEY = "event.date_format";

        public void SetData(EventTermInfo term)
        {
            ulong datetime = term.close;
            _limitLabel.text = __StringFromJST(EXCHANGE_LIMIT_FORMAT_KEY, datetime);
            _limitLabel.MakePixelPerfect();

            // Moves the sprite's left edge left by the label's printed width plus 50 pixels,
            // rounded up: a printed width of 120.4 gives -171.
            _baseSprite.leftAnchor.absolute = -1 * Mathf.CeilToInt(_limitLabel.printedSize.x + 50);
        }

        /// <summary>
        /// フォーマット文字列を整形し、JSTにして返す
        /// </summary>
        private string __StringFromJST(string format, ulong datetime)
        {
            // The close time is a Unix time, converted to JST and printed with the localized
            // pattern.
            string localizeFormat = Localization.Get(format);
            DateTime endDate = TimeUtility.ConvertUnixToJST(datetime);
            return TimeUtility.ChangeDateTimeToString(localizeFormat, endDate);
        }
    }
}
