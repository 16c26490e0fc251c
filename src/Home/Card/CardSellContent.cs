/*
 * Builds the text-only sell confirmation content from a prefab and fills its single label with the
 * card count and the price, followed by the currency name.
 */
namespace Home.Card
{
    using TalsaRa;
    using UnityEngine;

    public class CardSellContent : MonoBehaviourExtend
    {
        [SerializeField]
        private UILabel label;

        public static CardSellContent Create(GameObject parent)
        {
            var cardSellContent = Object.Instantiate(Resources.Load<CardSellContent>("Prefabs/Window/Card/CardSellContent"));
            cardSellContent.MoveParentWithLocalTransform(parent);
            cardSellContent.SetLayer(parent.layer);
            return cardSellContent;
        }

        public void SetContent(int cardNum, int price, bool isPoint)
        {
            // For example, price 500 with isPoint true gives "500" followed by the localized
            // alternacoin name. That text and cardNum are then placed into the localized
            // confirmation message.
            var priceText = price.ToString() + Localize.Get(isPoint ? "reward.point.alternacoin" : "reward.point.luna");
            this.label.text = Localize.Get("home.card_sell.confirm_message", new object[] { cardNum, priceText });
        }
    }
}
