using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class SupporterListSupportersCardSubSkillLevelsResponseData
    {
        /**
         * スキルレベル1
         */
        [MessagePackMember(0)]
        public int skill1;
        /**
         * スキルレベル2
         */
        [MessagePackMember(1)]
        public int skill2;
        /**
         * スキルレベル3
         */
        [MessagePackMember(2)]
        public int skill3;
    }
}
