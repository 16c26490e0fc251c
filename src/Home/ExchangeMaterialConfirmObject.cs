/*
 * Shows one material in an exchange confirmation: its name, its icon, and the held count before
 * and after using useNum. SetActive switches between the filled panel and an empty placeholder,
 * and Setup always switches to the filled panel first.
 */
using TalsaRa;
using UnityEngine;

namespace Home
{
    public class ExchangeMaterialConfirmObject : MonoBehaviourExtend {
        [SerializeField] private UILabel _name;
        [SerializeField] private UILabel _beforeNum;
        [SerializeField] private UILabel _afterNum;
        [SerializeField] private GameObject _icon;
        [SerializeField] private GameObject _empty;
        [SerializeField] private GameObject _object;
        
        /// <summary>
        /// Added to _icon on the first Setup call and reused afterwards, so repeated Setup calls do
        /// not stack loaders.
        /// </summary>
        private TextureAssetLoader _iconLoader;


        public void Setup(string itemName, string itemId, int possessNum, int useNum) {
            SetActive(true);
            _name.text = itemName;
            _beforeNum.text = GetNumText(possessNum);
            _afterNum.text = GetNumText(possessNum - useNum);
            
            if (_iconLoader == null) {
                _iconLoader = _icon.AddComponent<TextureAssetLoader>();
            }
            
            _iconLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(itemId), null);
        }

        public void SetActive(bool active) {
            _object.SetActive(active);
            _empty.SetActive(!active);
        }

        /// <summary>
        /// Counts go through the shared display limit from GameDefine, the same one
        /// ExchangeMaterialObject uses.
        /// </summary>
        private string GetNumText(int num) {
            return Utility.ConvertMaxQuantityText(GameDefine.EXCHANGE_MATERIAL_DISPLAY_LIMIT, num);
        }
    }
}
