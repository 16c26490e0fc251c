/*
 * Displays a material or item icon with a quantity, optionally against a required amount. One
 * Setup overload takes an ExchangeMaterialInfo and the other an ItemInfo. Both store the value and
 * denominator, load the icon when info is given, and rebuild the label. AddValue changes the count
 * later, and isEnough reports whether it still fits the denominator.
 */
using TalsaRa;
using Dalnomex.Api;
using Network;
using UnityEngine;

namespace Home
{
    public class ExchangeMaterialObject : MonoBehaviourExtend {
        [SerializeField] private GameObject _icon;
        [SerializeField] private UILabel _valueLabel;

        private int _value;
        /// <summary>
        /// A negative value means there is no denominator; the default -1 of both Setup overloads
        /// selects this.
        /// </summary>
        private int _denominator;
        
        private ExchangeMaterialInfo _materialInfo;
        private ItemInfo _itemInfo;

        private TextureAssetLoader _iconLoader;

        public int value {
            get { return _value; }
        }

        public bool isEnough {
            // True with no denominator, or while the value is at most the denominator: 4 over 5 is
            // enough, 6 over 5 is not.
            get { return (_denominator < 0 || _value <= _denominator) ? true : false; }
        }

        public void SetActive(bool active) {
            gameObject.SetActive(active);
        }

        public void Setup(ExchangeMaterialInfo info, int value, int denominator = -1) {
            _value = value;
            _denominator = denominator;
            _materialInfo = info;
            
            if (_iconLoader == null) {
                _iconLoader = _icon.AddComponent<TextureAssetLoader>();
            }
            if (_materialInfo != null) {
                _iconLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(_materialInfo.exchangeMaterialId), null);
            }
            SetText();
        }
        
        /// <summary>
        /// Neither overload clears the info stored by the other, so GetItemName prefers an ItemInfo
        /// set by any earlier call.
        /// </summary>
        public void Setup(ItemInfo info, int value, int denominator = -1) {
            _value = value;
            _denominator = denominator;
            _itemInfo = info;
            
            if (_iconLoader == null) {
                _iconLoader = _icon.AddComponent<TextureAssetLoader>();
            }
            if (_itemInfo != null) {
                _iconLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(_itemInfo.itemId), null);
            }
            SetText();
        }

        private void SetText() {
            // Picks the shortage key when the value exceeds the denominator; with no denominator
            // only the number is shown and the key goes unused.
            string key = (_denominator < 0 || _value <= _denominator) ? "exchange.frac" : "exchange.frac.shortage";
            string text = _denominator < 0 ? GetNumText(_value) : Localize.Get(key, GetNumText(_value), GetNumText(_denominator));
            _valueLabel.text = Localize.Get("exchange.quantity", text);
        }

        public void AddValue(int num) {
            _value += num;
            SetText();
        }

        /// <summary>
        /// Returns an empty string when neither kind of info has been set.
        /// </summary>
        public string GetItemName() {
            if (_itemInfo != null) {
                return _itemInfo.name;
            }
            if (_materialInfo != null) {
                return _materialInfo.name;
            }
            return string.Empty;
        }

        private string GetNumText(int num) {
            return Utility.ConvertMaxQuantityText(GameDefine.EXCHANGE_MATERIAL_DISPLAY_LIMIT, num);
        }
    }
}
