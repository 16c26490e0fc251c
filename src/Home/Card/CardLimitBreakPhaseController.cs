/*
 * Shows a card's limit-break phase as a pair of icons joined by an arrow. Set() shows only the
 * placeholder text, for when no card is chosen. Set(userCard) hides that text and picks the
 * widgets by the card's phase: PHASE0 shows the label and icon 1, PHASE1 shows icon 1 to icon 2,
 * and PHASE2 shows icon 2 alone.
 */
using UnityEngine;
using Network;
using Dalnomex.Api;
using Home.Quest;

namespace Home.Card
{
    public class CardLimitBreakPhaseController : MonoBehaviour
    {
        [SerializeField] UILabel fromLabel;
        [SerializeField] UISprite fromSprite;
        [SerializeField] UISprite toSprite;
        [SerializeField] UISprite arrow;
        [SerializeField] UILabel nonText;

        /// <summary>
        /// The sprite names used for both the current and the target icon. Each name is reused in
        /// two branches of Set(userCard).
        /// </summary>
        readonly string LIMITBREAK1_ICON = "ico_llimitedbrake_1";
        readonly string LIMITBREAK2_ICON = "ico_llimitedbrake_2";

        public void Set()
        {
            nonText.enabled = true;
            fromLabel.enabled = false;
            fromSprite.enabled = false;
            toSprite.enabled = false;
            arrow.gameObject.SetActive(false);
        }

        /// <summary>
        /// PHASE0 shows the text 0 in place of an icon, as phase 0 has no icon; PHASE2 hides the
        /// arrow and target since it is the last phase.
        /// </summary>
        public void Set(UserCardInfo userCard)
        {
            // A phase outside PHASE0 to PHASE2 matches no branch, so the label and sprites keep
            // whatever an earlier call set.
            nonText.enabled = false;
            //現在の段階
            int phase = userCard.phase;

            if(phase == (int)ConstCommon.USER_CARD_PHASE.PHASE0)
            {
                this.fromLabel.enabled = true;
                this.fromSprite.enabled = false;
                this.toSprite.enabled = true;
                this.toSprite.spriteName = LIMITBREAK1_ICON;
                this.arrow.gameObject.SetActive(true);
                fromLabel.text = "0";
            }
            else if(phase == (int)ConstCommon.USER_CARD_PHASE.PHASE1)
            {
                this.fromLabel.enabled = false;
                this.fromSprite.enabled = true;
                this.fromSprite.spriteName = LIMITBREAK1_ICON;
                this.toSprite.enabled = true;
                this.toSprite.spriteName = LIMITBREAK2_ICON;
                this.arrow.gameObject.SetActive(true);
            }
            else if(phase == (int)ConstCommon.USER_CARD_PHASE.PHASE2)
            {
                this.fromLabel.enabled = false;
                this.fromSprite.enabled = true;
                this.fromSprite.spriteName = LIMITBREAK2_ICON;
                this.toSprite.enabled = false;
                this.arrow.gameObject.SetActive(false);

            }
        
        } 
    }
}
