/*
 * Base class for gift list rows. It gives subclasses a check of a time span against the current
 * time info and a formatter that turns a Unix time into a localized date string.
 */
using UnityEngine;
using Network;
using TalsaRa;

namespace Home.GiftBox
{
    public class GiftListRealCellBase : ListRealCellBase
    {
        /// <summary> ギフトが受取可能な期間内であるかを判定するメソッド </summary>
        protected bool isRecievableWithinDays(CommonSpanDto span) 
        {
            return DalnomexDataManager.GetTimeInfo().IsTargetInside(span);
        }

        /// <summary> ギフト有効期限の表示、 yyyy年M月d日までに受け取れます。 </summary>
        protected string ConvertItemReceiveExpireDayToString(ulong endTime)
        {
            // Converts the time with TimeUtility.ConvertUnixToJST, then formats it with the
            // localized giftbox.date.format pattern.
            return TimeUtility.ChangeDateTimeToString(Localize.Get("giftbox.date.format"), TimeUtility.ConvertUnixToJST(endTime));
        }

        /// <summary>
        /// Plain holder for a gift's display name and quantity.
        /// </summary>
        public class GiftView
        {
            public string name;
            public int quantity;

            public GiftView(string name, int quantity)
            {
                this.name = name;
                this.quantity = quantity;
            }
        }
    }
}
