/*
 * Stores a period as start and end ulong values, which MsgPack reads by member ids 0 and 1;
 * nothing here checks that start comes before end.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{

    #region 期間制限
    [Serializable]
    public class CommonTermResponseData
    {
        /// <summary>
        /// 開始時間
        /// </summary>
        [MessagePackMember(0)]
        public ulong start;
        /**
         * 終了時間
         */
        [MessagePackMember(1)]
        public ulong end;
    }
    #endregion
}
