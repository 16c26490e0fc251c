/*
 * Shows a parameter's total value and, in brackets, how much it exceeds the main value. Nothing is
 * shown in brackets when the total is not higher, and Init shows a dash placeholder instead of a
 * total.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Home.Card
{
    public class CardDeckSelectCardParameter : MonoBehaviour
    {
        [SerializeField]
        private UILabel totalLabel;

        [SerializeField]
        private UILabel upLabel;

        private readonly string NON_TEXT = "- - -";

        public void Init()
        {
            totalLabel.text = NON_TEXT;
            upLabel.text = string.Empty;
        }

        public void Setup(int total, int main)
        {
            totalLabel.text = total.ToString();

            upLabel.text = GetAdditionalParameterText(total, main);
        }

        public void Setup(float total, float main)
        {
            totalLabel.text = total.ToString();

            upLabel.text = GetAdditionalParameterText(total, main);
        }

        private string GetAdditionalParameterText(int total, int main)
        {
            int up = total - main;
            // A total equal to or below main shows no bracket.
            if (up <= 0) return string.Empty;
            return string.Format("(+{0})", up);
        }

        private string GetAdditionalParameterText(float total, float main)
        {
            // Both values are floored to one decimal before subtracting. For example, 12.37 and
            // 10.05 become 123 and 100, so the label reads "(+2.3)".
            float up = (Mathf.FloorToInt(total * 10) - Mathf.FloorToInt(main * 10)) / 10f;
            if (up <= 0) return string.Empty;
            return string.Format("(+{0})", up);
        }
    }
}
