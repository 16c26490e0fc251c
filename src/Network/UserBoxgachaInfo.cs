/*
 * Turns box-gacha server responses into client models. UserBoxgachaInfo wraps the current box and
 * its prize list, BoxgachaAppearanceListInfo and BoxgachaAppearanceInfo wrap the per-box
 * appearance list, and BoxgachaDrawInfo wraps the result of one draw. Each prize entry becomes a
 * BoxgachaPrizeInfo. The current box and each appearance entry split prizes into ordinary and
 * special lists by the same rule: special means priority above 1. Most properties read straight
 * through to the stored response object, while prize counts are summed once in the constructor and
 * then kept.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnomex.Api;
using System.Linq;

namespace Network
{
    /// <summary>
    /// ユーザーのボックスガチャ情報のクライアントモデル
    /// </summary>
    public class UserBoxgachaInfo
    {
        #region Boxgacha

        /// <summary>
        /// Builds both prize lists and the three counts in one pass over dto.prize_list. Special
        /// prizes (priority 2 or more) feed remainSpecialPrizeCount, but every prize, special or
        /// not, feeds totalPrizeCount and remainPrizeCount. Example: prizes (quantity 1, remaining
        /// 1, priority 2) and (quantity 10, remaining 4, priority 1) give total 11, remain 5 and
        /// remainSp 1.
        /// </summary>
        public UserBoxgachaInfo(BoxgachaGetResponseDto dto)
        {
            this.dto = dto;
            this.prizes = new List<BoxgachaPrizeInfo>();
            this.specialPrizes = new List<BoxgachaPrizeInfo>();
            var total = 0;
            var remain = 0;
            var remainSp = 0;
            for (var i = 0; i < dto.prize_list.Length; i++)
            {
                var prize = new BoxgachaPrizeInfo(dto.prize_list[i]);
                if (prize.priority > 1)
                {
                    this.specialPrizes.Add(prize);
                    remainSp += prize.remaining;
                }
                else
                {
                    this.prizes.Add(prize);
                }
                total += prize.quantity;
                remain += prize.remaining;
            }
            totalPrizeCount = total;
            remainPrizeCount = remain;
            remainSpecialPrizeCount = remainSp;
        }

        /// <summary>
        /// The pass-through properties below read this response on every access, but the prize
        /// lists and counts are only built from it in the constructor.
        /// </summary>
        private BoxgachaGetResponseDto dto { get; set; }

        public string boxGachaId
        {
            get { return dto.current_box_gacha_id; }
        }

        public int drawLimit
        {
            get { return dto.draw_limit; }
        }

        public string imagePath
        {
            get { return dto.image_path; }
        }

        /// <summary>
        /// Reads the same is_next flag that BoxgachaDrawInfo exposes as isReset.
        /// </summary>
        public bool canSkip
        {
            get { return dto.is_next; }
        }

        /// <summary>
        /// True only when no prize in either list has anything left, since remainPrizeCount also
        /// includes special prizes.
        /// </summary>
        public bool isEmpty
        {
            get { return remainPrizeCount == 0; }
        }

        public int numOfGacha
        {
            get { return dto.num_of_gacha; }
        }

        public int currentGachaIndex
        {
            get { return dto.current_gacha_index; }
        }

        // 消費素材ID
        public string exchangeMaterialId
        {
            get { return dto.consumption.exchange_material_id; }
        }

        // 消費素材名
        public string exchangeMaterialName
        {
            get { return dto.consumption.consumption_display_name; }
        }

        // 消費数
        public int exchangeQuantity
        {
            get { return dto.consumption.quantity; }
        }

        // 所持数
        public int exchangePossesionCount
        {
            get { return dto.consumption.possession_count; }
        }

        //現在のガジェットの所持数で引けるくじの回数
        public int possibleDrawCount
        {
            // Both operands are ints, so the division already truncates before FloorToInt. For
            // example, 25 owned at 3 per draw gives 8.
            get { return Mathf.FloorToInt(exchangePossesionCount / exchangeQuantity); }
        }

        //最大くじ回数
        public int maxDrawCount
        {
            // Caps the affordable count at 10 and at drawLimit. With 25 owned, 3 per draw and
            // drawLimit 5, Min(10, 8, 5) is 5.
            get { return Mathf.Min(10, Mathf.FloorToInt(exchangePossesionCount / exchangeQuantity), drawLimit); }
        }

        // 期間開始
        public ulong termStart
        {
            get { return dto.term.start; }
        }

        // 期間終了
        public ulong termEnd
        {
            get { return dto.term.end; }
        }

        public bool isLastRound
        {
            // Also true when the index has run past numOfGacha, not only when the two are equal.
            get { return currentGachaIndex >= numOfGacha; }
        }

        public List<BoxgachaPrizeInfo> prizes { get; private set; }

        public List<BoxgachaPrizeInfo> specialPrizes { get; private set; }

        public int totalPrizeCount { get; private set; }

        public int remainPrizeCount { get; private set; }

        public int remainSpecialPrizeCount { get; private set; }

        /// <summary>
        /// Searches only specialPrizes and returns the priority of the first one whose reward
        /// equals item. Entries with a null reward are skipped, and an ordinary prize or no match
        /// yields 0.
        /// </summary>
        public int GetRarity(RewardInfo item)
        {
            for (var i = 0; i < specialPrizes.Count; i++)
            {
                if (specialPrizes[i].reward != null && specialPrizes[i].reward.Equals(item))
                {
                    return specialPrizes[i].priority;
                }
            }
            return 0;
        }

        #endregion
    }

    /// <summary>
    /// ボックスガチャの景品情報
    /// </summary>
    public class BoxgachaPrizeInfo
    {
        /// <summary>
        /// Keeps only the first RewardInfo from the converted reward list and leaves reward null
        /// when that list is empty. The second constructor applies the same mapping to the
        /// appearance-list prize type.
        /// </summary>
        public BoxgachaPrizeInfo(BoxgachaGetPrizeListResponseData dto)
        {
            this.quantity = dto.quantity;
            this.drawCount = dto.draw_count;
            this.remaining = dto.remaining;
            this.priority = dto.priority;
            var list = RewardHelper.GetRewardInfoList(dto.reward);
            this.reward = (list.Count > 0) ? list[0] : null;
        }

        public BoxgachaPrizeInfo(BoxgachaGetAppearanceListListPrizeListResponseData dto)
        {
            this.quantity = dto.quantity;
            this.drawCount = dto.draw_count;
            this.remaining = dto.remaining;
            this.priority = dto.priority;
            var list = RewardHelper.GetRewardInfoList(dto.reward);
            this.reward = (list.Count > 0) ? list[0] : null;
        }

        public int quantity { get; private set; }

        public int drawCount { get; private set; }

        public int remaining { get; private set; }

        public int priority { get; private set; }

        public RewardInfo reward { get; private set; }
    }

    /// <summary>
    /// ボックスガチャの出現一覧情報
    /// </summary>
    public class BoxgachaAppearanceListInfo
    {
        /// <summary>
        /// Wraps each entry of dto.list in list order, so totalRound is simply the number of
        /// entries.
        /// </summary>
        public BoxgachaAppearanceListInfo(BoxgachaGetAppearanceListResponseDto dto)
        {
            this.appearanceList = new List<BoxgachaAppearanceInfo>();
            for (var i = 0; i < dto.list.Length; i++)
            {
                appearanceList.Add(new BoxgachaAppearanceInfo(dto.list[i]));
            }
        }

        //表示する出現一覧情報
        public List<BoxgachaAppearanceInfo> appearanceList { get; private set; }

        //ガチャの総数
        public int totalRound { get { return appearanceList.Count; } }

    }
    /// <summary>
    /// ボックスガチャの出現情報
    /// </summary>
    public class BoxgachaAppearanceInfo
    {
        /// <summary>
        /// Uses the same priority-above-1 split as UserBoxgachaInfo but computes no counts.
        /// </summary>
        public BoxgachaAppearanceInfo(BoxgachaGetAppearanceListListResponseData dto)
        {
            this.boxgachaId = dto.box_gacha_id;
            this.prizes = new List<BoxgachaPrizeInfo>();
            this.specialPrizes = new List<BoxgachaPrizeInfo>();
            for (var i = 0; i < dto.prize_list.Length; i++)
            {
                var prize = new BoxgachaPrizeInfo(dto.prize_list[i]);
                if (prize.priority > 1)
                {
                    this.specialPrizes.Add(prize);
                }
                else
                {
                    this.prizes.Add(prize);
                }
            }
        }

        // ボックスガチャID
        public string boxgachaId { get; private set; }

        public List<BoxgachaPrizeInfo> prizes { get; private set; }

        public List<BoxgachaPrizeInfo> specialPrizes { get; private set; }
    }

    /// <summary>
    /// ボックスガチャのくじ情報
    /// </summary>
    public class BoxgachaDrawInfo
    {
        private BoxgachaDrawResponseDto dto;

        public BoxgachaDrawInfo(BoxgachaDrawResponseDto dto)
        {
            this.dto = dto;
        }

        /// <summary>
        /// Maps the response's is_empty flag, while isReset below maps is_next.
        /// </summary>
        public bool isEnd
        {
            get { return dto.is_empty; }
        }

        public bool isReset
        {
            get { return dto.is_next; }
        }

        //くじで引いた報酬のリスト
        public RewardDto rewards
        {
            get { return dto.rewards; }
        }
        //ギフト報酬のリスト
        public RewardDto gift
        {
            get { return dto.gift; }
        }
        //消費素材のリスト
        public ConsumptionDto consumptions
        {
            get { return dto.consumptions; }
        }
    }
}
