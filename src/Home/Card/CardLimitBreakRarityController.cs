/*
 * Writes a before number and an after number into two labels, each converted with ToString.
 */
using UnityEngine;
using Network;
using Dalnomex.Api;
using Home.Quest;

namespace Home.Card
{
    public class CardLimitBreakRarityController : MonoBehaviour
    {
        [SerializeField] UILabel _beforeLabel;
        [SerializeField] UILabel _afterLabel;

        public void Setup(int before, int after) {
            this._beforeLabel.text = before.ToString();
            this._afterLabel.text = after.ToString();
        }
    }
}
