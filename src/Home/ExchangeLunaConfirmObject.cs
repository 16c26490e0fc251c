/*
 * Shows the held amount and what remains after spending it: SetNum(10, 3) shows 10 and 7, and
 * nothing clamps the result, so a use larger than the holding shows a negative number.
 */
using UnityEngine;

namespace Home
{
    public class ExchangeLunaConfirmObject : MonoBehaviour {
        [SerializeField] private UILabel _beforeLabel;
        [SerializeField] private UILabel _afterLabel;

        public void SetNum(int possessNum, int useNum) {
            _beforeLabel.text = possessNum.ToString();
            _afterLabel.text = (possessNum - useNum).ToString();
        }
    }
}
