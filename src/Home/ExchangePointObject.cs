/*
 * Shows a point count in a label. SetValue replaces the count and AddValue adds to it, and both
 * rebuild the text through the same localized quantity format.
 */
using TalsaRa;
using UnityEngine;

namespace Home
{
    public class ExchangePointObject : MonoBehaviourExtend {
        [SerializeField] private UILabel _label;

        private int _value;
        
        
        public void SetActive(bool active) {
            gameObject.SetActive(active);
        }

        public void SetValue(int num) {
            _value = num;
            SetText();
        }

        public void AddValue(int num) {
            _value += num;
            SetText();
        }

        private void SetText() {
            _label.text = Localize.Get("exchange.quantity", _value);
        }
    }
}
