/*
 * Holds a supporter's cards: one main card field and an array of sub cards.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    #region カードクラス
    /// <summary>
    /// Nothing turns an empty sub array into null, so it can be either null or empty.
    /// </summary>
    [Serializable]
    public class SupporterListSupportersCardResponseData
    {
        /**
         * メインカード
         */
        [MessagePackMember(0)]
        public SupporterListSupportersCardMainResponseData main;
        /**
         * サブカード
         */
        [MessagePackMember(1)]
        public SupporterListSupportersCardSubResponseData[] sub;
    }
    #endregion
}
