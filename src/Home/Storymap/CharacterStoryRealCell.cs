/*
 * Drives one pooled row of the character story list, redrawing its widgets whenever the list binds
 * a different CharacterStoryVirtualCell to it. A virtual cell with no story status is drawn as an
 * end-of-list message row, with every story widget hidden. Any other cell shows the title, episode
 * label, VR mark, background texture, clear mark and first-time reward thumbnail, plus either a
 * lock overlay or a new-story badge. Awake routes the base class click hook to OnSelectCell, which
 * receives whichever virtual cell is bound at the moment of the click.
 */
using UnityEngine;
using TalsaRa;
using Network;
using System;

namespace Home.Storymap
{
    public class CharacterStoryRealCell : ListRealCellBase
    {
        [SerializeField] private UISprite _messageView;
        [SerializeField] private UILabel _messageViewLabel;

        [SerializeField] private UIWidget _container;
        [SerializeField] private UILabel _title;
        [SerializeField] private UILabel _episodeNo;
        [SerializeField] private UISprite _newIcon;
        [SerializeField] private UISprite _isVRIcon;
        [SerializeField] private ListCellLockedScreen _lockedScreen;
        [SerializeField] private UISprite _clearIcon;
        [SerializeField] private GameObject _thumbBase;
        [SerializeField] private TextureAssetLoader _loader;

        /// <summary>
        /// Created on the first story row this cell draws and reused for every later row, so only
        /// the reward data changes on rebinding.
        /// </summary>
        private DalnomexThumbnailController _rewardThumb;
        // ==========================================================================================
        // Public method
        // ==========================================================================================
        public Action<CharacterStoryVirtualCell> OnSelectCell
        {
            set;
            get;
        }

        public int Sequence
        {
            get
            {
                // Falls back to 0 when nothing is bound or the bound cell is not a character story
                // cell.
                var cell = GetVirtualCell() as CharacterStoryVirtualCell;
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
            // Hooks the base class click callback here so clicks reach _OnClickCell.
            ClickAction = new Action<ListRealCellBase>(_OnClickCell);
        }


        private void _OnClickCell(ListRealCellBase cellBase)
        {
            if (OnSelectCell != null)
            {
                var cell = GetVirtualCell() as CharacterStoryVirtualCell;
                OnSelectCell(cell);
            }
        }
        // ==========================================================================================
        // Protected/Private method
        // ==========================================================================================
        protected override void UpdateCellView(ListVirtualCellBase newCellData)
        {
            // Assumes the data is a CharacterStoryVirtualCell; any other type makes cell null and
            // the next dereference throws.
            var cell = newCellData as CharacterStoryVirtualCell;
            // Resets the container offset on every rebind, so a pooled cell never keeps a position
            // left over from an earlier row.
            _container.transform.localPosition = Vector3.zero;
            // A null status marks the terminating label row, which the virtual cell sizes at 52
            // high instead of 130.
            if (cell.StoryStatus == null)
            {
                _messageViewLabel.text = Localize.Get("storymap.mainlist.end");
                _messageView.gameObject.SetActive(true);
                _container.gameObject.SetActive(false);
                _newIcon.gameObject.SetActive(false);
                _lockedScreen.Disable();
                _isVRIcon.gameObject.SetActive(false);
                _thumbBase.SetActive(false);
                _clearIcon.enabled = false;
            }
            else
            {
                if (_rewardThumb == null)
                {
                    // Built lazily under _thumbBase, so rows that only ever show the end message
                    // never create a thumbnail.
                    _rewardThumb = DalnomexThumbnailController.Create(_thumbBase, 78);
                    _rewardThumb.SetDepthWithRoot(10);
                    _rewardThumb.ActiveDetailWindow(true);
                }

                _rewardThumb.UpdateReward(cell.StoryInfo.firstTimeRewards);
                _rewardThumb.UpdateRewardExpand(cell.StoryInfo.firstTimeRewards);
                
                _thumbBase.SetActive(true);
                // The clear mark is the inverse of the new flag: a story that is not new counts as
                // cleared.
                _clearIcon.enabled = !cell.IsNewStory;
                _loader.LoadAsset(cell.StoryInfo.Background, null);
                _messageView.gameObject.SetActive(false);
                _title.text = cell.StoryInfo.title;
                _isVRIcon.gameObject.SetActive(cell.StoryInfo.IsVR);
                _container.gameObject.SetActive(true);

                _episodeNo.text = string.Format(Localize.Get("storymap.mainlist.episode_label"), cell.StoryInfo.episodeNumber);

                // Locking takes priority: a locked story shows the intimacy requirement and hides
                // its new badge even when IsNewStory is true.
                if (cell.IsLocked)
                {
                    _lockedScreen.Enable(string.Format(Localize.Get("storymap.mainlist.condition"), cell.Intimacy));
                    _newIcon.gameObject.SetActive(false);
                }
                else
                {
                    _lockedScreen.Disable();
                    _newIcon.gameObject.SetActive(cell.IsNewStory);
                }
            }
        }
    }
}
