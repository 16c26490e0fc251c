/*
 * Wraps one card-parameter master record and turns its per-level entries into a level-to-rate map
 * that scales a parameter value. Match checks the record against a card by comparing its id with
 * the card's parameter id. Calc gets the rate for a level through GetValueRate, which falls back
 * to 1 for an unknown level, and returns the ceiling of rate × param / 1000. The parameterless
 * constructor leaves dto and rates null.
 */
using System;
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
    public class MasterParameterInfo
    {
        public MasterParameterInfo()
        {
        }

        public MasterParameterInfo(CardParameterMasterResponseData dto)
        {
            this.dto = dto;
            // The map is filled once here and never changed afterwards; a record without levels
            // gives an empty map.
            rates = new Dictionary<int, int>();
            if (dto.levels != null)
            {
                foreach (var level in dto.levels)
                {
                    // Dictionary.Add throws if the record lists the same level twice.
                    rates.Add(level.level, level.value);
                }
            }
        }

        private CardParameterMasterResponseData dto { get; set; }

        public string id { get { return dto.card_parameter_id; } }
        public Dictionary<int, int> rates { get; private set; }

        /// <summary>
        /// パラメータマスターとカードがマッチしているか
        /// </summary>
        /// <param name="card">カード情報</param>
        /// <returns></returns>
        public bool Match(CardInfo card)
        {
            return id.Equals(card.parameterId);
        }

        /// <summary>
        /// レベルから上昇率を取得
        /// </summary>
        /// <param name="level">レベル</param>
        /// <returns></returns>
        public int GetValueRate(int level)
        {
            int rate = 1;
            // On a miss, TryGetValue sets rate to 0, so the fallback of 1 has to be assigned again
            // here.
            if (!rates.TryGetValue(level, out rate)) { rate = 1; }
            return rate;
        }

        /// <summary>
        /// 算出計算. (int)math.Ceil((上昇率 * パラメータ値 / 1000.0));
        /// </summary>
        /// <param name="level">レベル</param>
        /// <param name="param">パラメータ値</param>
        /// <returns></returns>
        public int Calc(int level, int param)
        {
            // The product is formed in int before the division by 1000d. For example, rate 1234
            // and param 10 give 12340 / 1000 = 12.34, which rounds up to 13. For an unknown level
            // with param 500, the result is ceil(0.5) = 1.
            return (int)Math.Ceiling((GetValueRate(level) * param) / 1000d);
        }
    }
}
