/*
 * Draws one pooled row of the end-content story list from the EndContentStoryVirtualCell bound to
 * it: background texture, title, VR mark and episode label. Awake routes the base click hook to
 * OnSelectCell, which receives whichever virtual cell is bound at click time. Sequence reads
 * through to the bound cell and is 0 when none is bound.
 */
using UnityEngine;
using TalsaRa;
using Network;
using System;

namespace Home.Storymap
{
    public class EndContentStoryRealCell : ListRealCellBase
    {
        [SerializeField] private UIWidget _container;
        [SerializeField] private UILabel _title;
        [SerializeField] private UILabel _episodeNo;
        [SerializeField] private UISprite _isVRIcon;
        [SerializeField] private TextureAssetLoader _loader;

        // ==========================================================================================
        // Public method
        // ==========================================================================================
        public Action<EndContentStoryVirtualCell> OnSelectCell
        {
            set;
            get;
        }

        public int Sequence
        {
            get
            {
                var cell = GetVirtualCell() as EndContentStoryVirtualCell;
                if (cell != null)
                {
                    return cell.Sequence;
                }
                return 0;
            }
        }

        public UIWidget CellWidget
        {
            get
            {
                return _container;
            }
        }
        // ==========================================================================================
        // MonoBehaviour method
        // ==========================================================================================
        void Awake()
        {
            // Hooks the base class click callback so clicks reach _OnClickCell.
            ClickAction = new Action<ListRealCellBase>(_OnClickCell);
        }
        
        private void _OnClickCell(ListRealCellBase cellBase)
        {
            if (OnSelectCell != null)
            {
                var cell = GetVirtualCell() as EndContentStoryVirtualCell;
                OnSelectCell(cell);
            }
        }
        // ==========================================================================================
        // Protected/Private method
        // ==========================================================================================
        protected override void UpdateCellView(ListVirtualCellBase newCellData)
        {
            // Assumes the bound data is an EndContentStoryVirtualCell; other types make cell null
            // and the next dereference throws.
            var cell = newCellData as EndContentStoryVirtualCell;
            _container.transform.localPosition = Vector3.zero;

            // Widgets are only refreshed when master info exists; otherwise the row keeps whatever
            // it last showed.
            if (cell.storyInfo != null)
            {
                _loader.LoadAsset(cell.storyInfo.background, null);
                _title.text = cell.storyInfo.title;
                _isVRIcon.gameObject.SetActive(cell.storyInfo.vr);
                _container.gameObject.SetActive(true);
                // The episode number comes from the master record's sequence field, not from the
                // cell's list Sequence.
                _episodeNo.text = Localize.Get("storymap.mainlist.episode_label", cell.storyInfo.sequence);
            }
        }
    }
}
