/*
 * Shows a card's level cap before and after its next limit break, or a placeholder label when no
 * card is given. Set(UserCardInfo) looks the caps up in MAX_CARD_LEVEL by rarity and phase, and
 * hides the arrow and target once the card is at PHASE2.
 */
using UnityEngine;
using Network;
using Dalnomex.Api;
using Home.Quest;

namespace Home.Card
{
    public class CardLimitBreakMaxLvController : MonoBehaviour
    {

        [SerializeField] UILabel fromLv;
        [SerializeField] UILabel toLv;
        [SerializeField] GameObject arrow;
        [SerializeField] UILabel nonLabel;

        /// <summary>
        /// Without a card, only the placeholder label stays visible.
        /// </summary>
        public void Set()
        {
            nonLabel.enabled = true;
            fromLv.enabled = false;
            toLv.enabled = false;
            arrow.SetActive(false);
        }

        public void Set(UserCardInfo userCard)
        {
            nonLabel.enabled = false;
            fromLv.enabled = true;

            //現在の段階
            int phase = userCard.phase;
            //現在のレアリティ
            int rarity = userCard.masterCard.rarity;

            // Phase 0 shows MAX_CARD_LEVEL[rarity][0] and [1]; phase 1 shows [1] and [2].
            if(phase == (int)ConstCommon.USER_CARD_PHASE.PHASE0 || phase == (int)ConstCommon.USER_CARD_PHASE.PHASE1)
            {
                this.fromLv.text = string.Empty + GameDefine.MAX_CARD_LEVEL[rarity][phase];
                this.toLv.text = string.Empty + GameDefine.MAX_CARD_LEVEL[rarity][phase+1];
                this.toLv.enabled = true;
                this.arrow.SetActive(true);
            }

            // At the last phase only the current cap is shown, with no arrow or target.
            if(phase == (int)ConstCommon.USER_CARD_PHASE.PHASE2)
            {
                this.fromLv.text = string.Empty + GameDefine.MAX_CARD_LEVEL[rarity][phase];
                this.toLv.enabled = false;
                this.arrow.SetActive(false);
            }
        }

        /// <summary>
        /// nonLabel is hidden, and fromLv and toLv are shown.
        /// </summary>
        public void Set(int before, int after)
        {
            nonLabel.enabled = false;
            this.fromLv.enabled = true;
            this.toLv.enabled = true;
            this.fromLv.text = before.ToString();
            this.toLv.text = after.ToString();
            this.arrow.SetActive(true);
            
        }
    }

}
