/*
 * Shows the user's materials and items below the exchange list. From the exchange entries it
 * collects each distinct material or item id with its stock, then fills the fixed array of display
 * slots in turn, looking each id up as a material or as an item.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;
using TalsaRa;

namespace Home {
    /// <summary>
    ///　交換画面の下部で持ち物表示を行うためのスクリプト. 
    /// </summary>
    public class ExchangeMaterialView : MonoBehaviourExtend {
        /// <summary>
        /// 持ち物を表示するアイテム.
        /// </summary>
        [SerializeField] private ExchangeMaterialObject[] _possesssItems = null;

        /// <summary>
        /// Keys of the entries that are looked up as materials.
        /// </summary>
        private HashSet<string> _materialIds = new HashSet<string>();

        public void Set(List<ExchangeListInfo> exchangeListInfo) {
            Reset();
            var convertToDic = Convert(exchangeListInfo);
            int cnt = 0;
            foreach (var v in convertToDic) {
                // Ids that Convert recorded as material ids use the material master, and all
                // others use the item master. Each id takes the next slot in enumeration order.
                if (_materialIds.Contains(v.Key)) {
                    var materialInfo = DalnomexDataManager.GetMaster().GetMaterialInfo(v.Key);
                    var obj = _possesssItems[cnt++];
                    obj.SetActive(true);
                    obj.Setup(materialInfo, v.Value, -1);
                } else {
                    var itemInfo = DalnomexDataManager.GetMaster().GetItemInfo(v.Key);
                    var obj = _possesssItems[cnt++];
                    obj.SetActive(true);
                    obj.Setup(itemInfo, v.Value, -1);
                }

            }
        }

        public void Reset() {
            // Hiding every slot first clears slots left over from an earlier call that had more
            // ids.
            foreach (var item in _possesssItems) {
                item.SetActive(false);
            }
        }

        /// <summary>
        /// 引数で受け取ったExchangeListInfo型の配列から、表示対象の持ち物をDictionary型に変えて返す.
        ///Key：持ち物id、Value：持ち物の数.
        /// </summary>
        /// <param name="exchangeListInfo"></param>
        /// <returns></returns>
        private Dictionary<string, int> Convert(List<ExchangeListInfo> exchangeListInfo) {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            // Cleared on each call so that only this list's ids count as materials.
            _materialIds.Clear();
            if (exchangeListInfo == null) {
                return dic;
            }
            foreach (var v in exchangeListInfo) {
                foreach (var item in v.materials) {
                    // An empty itemId means the entry is keyed by exchangeMaterialId. Otherwise it
                    // is keyed by itemId, and that id is removed from the material set so it is
                    // looked up as an item. A repeated key keeps the stock of its last occurrence.
                    if (string.IsNullOrEmpty(item.itemId)) {
                        _materialIds.Add(item.exchangeMaterialId);
                        dic[item.exchangeMaterialId] = item.stock;
                    } else {
                        _materialIds.Remove(item.itemId);
                        dic[item.itemId] = item.stock;
                    }
                }
            }
            return dic;
        }
    }
}
