/*
 * Shows up to four event material thumbnails in a grid and widens the grid cells as fewer are
 * shown. The four thumbnails are created once in Awake and reused. Each UpdateItem detaches and
 * hides them all, then reattaches and fills as many as there are materials, and Reposition sets
 * the cell width from the grid's child count.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.InvokeExtension;

using Network;
using System.Collections.ObjectModel;

namespace Home.Event
{
    public class EventMaterialController : MonoBehaviourExtend
    {
        /// <summary>
        /// 素材のMAX数
        /// </summary>
        private static readonly int MATERIAL_MAX = 4;

        /// <summary>
        /// 小さくしない場合の素材横幅
        /// </summary>
        private static readonly float WIDTH_ITEM_4 = 75f;

        private static readonly float WIDTH_ITEM_OFFSET = 30f;

        private static readonly float WIDTH_ITEM_KEY_4 = 60f;

        private static readonly float WIDTH_ITEM_KEY_OFFSET = 30f;

        [SerializeField] private UIGrid _grid = null;

        private List<DalnomexThumbnailController> _thumbnailList = new List<DalnomexThumbnailController>();

        private bool _isKey = false;

        public void Awake()
        {
            Initialize();
        }

        public void UpdateItem(ReadOnlyCollection<EventMaterialInfo> materials, bool isKey = false)
        {
            // The key flag has to be set before the refresh, since Reposition reads it.
            _isKey = isKey;
            ThumbnaiUpdate(materials);
        }

        private void Initialize()
        {
            // The parent must carry a UIWidget; the thumbnails render ten depth steps above it.
            int depth = transform.parent.GetComponent<UIWidget>().depth + 10;

            for (int counter = 0; counter < MATERIAL_MAX; ++counter)
            {
                var random = DalnomexThumbnailController.Create(this.gameObject, 82);
                random.ActiveBackground(true);
                random.SetDepthWithRoot(depth);
                random.ActiveDetailWindow(true);
                _thumbnailList.Add(random);
            }
        }

        // 一度全て消す
        private void RemoveAll()
        {
            _thumbnailList.ForEach(thumbnail =>
            {
                _grid.RemoveChild(thumbnail.transform);
                thumbnail.gameObject.SetActive(false);
            });
        }

        private void ThumbnaiUpdate(ReadOnlyCollection<EventMaterialInfo> materials)
        {
            RemoveAll();

            // 多すぎる場合は切り取る(ありえないが一応)
            int len = Mathf.Min(materials.Count, _thumbnailList.Count);

            for (int i = 0; i < len; ++i)
            {
                DalnomexThumbnailController thumbnail = _thumbnailList[i];
                EventMaterialInfo material = materials[i];

                thumbnail.gameObject.SetActive(true);
                thumbnail.UpdateMaterial(material.exchangeMaterialId, material.stock);
                _grid.AddChild(thumbnail.transform);
            }
            Reposition();
        }

        private void Reposition()
        {
            if (!_isKey)
            {
                // Each item short of four adds one offset to the width: 2 children give 75 + 2 *
                // 30 = 135, while a full set of 4 gives 75.
                _grid.cellWidth = WIDTH_ITEM_4 + (MATERIAL_MAX - _grid.GetChildList().Count) * WIDTH_ITEM_OFFSET;
            }
            else
            {
                // The key layout starts narrower: 2 children give 60 + 2 * 30 = 120.
                _grid.cellWidth = WIDTH_ITEM_KEY_4 + (MATERIAL_MAX - _grid.GetChildList().Count) * WIDTH_ITEM_KEY_OFFSET;
            }
            // Asks the grid to lay its children out again with the new width.
            _grid.repositionNow = true;
        }
    }
}
