/*
 * Fills one cell of the quest area list from a QuestSelectAreaVirtualCell. UpdateView returns
 * early when the cell already shows the same area id, so a recycled cell repaints only when its
 * area changes. Normal and tutorial areas get difficulty rows, a clear icon and a clear-reward
 * thumbnail, while other types show the event description instead. The method also positions the
 * shared container by area kind and shows a key item count for daily gate events. It then sizes
 * the campaign label to its text and shows or hides the lock screen depending on whether the area
 * can be challenged. Awake creates the reward thumbnail that UpdateView relies on.
 */
using UnityEngine;
using GameEnum;
using System.Collections.Generic;

namespace Home.Quest
{
    /*
     *  @class QuestAreaCellContainer
     *  @brief クエスト選択画面に表示するセルクラス
     *  2つの表示タイプを利用している
     *  イベント
     *  ノーマル
     *
     */
    public class QuestAreaCellContainer : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField] UIWidget cellWidget;
        [SerializeField] TextureAssetLoader backGroundTex;
        [SerializeField] UILabel mainLabel;
        [SerializeField] UISprite newSprite;
        [SerializeField] UISprite leftBase;
        [SerializeField] UILabel leftLabel;
        [SerializeField] List<QuestAreaDifficultyController> difficulties;
        [SerializeField] UILabel bottomCenterLabel;
        [SerializeField] UISprite areaBorder;
        [SerializeField] UILabel bottomLeftLabel;
        [SerializeField] UILabel campaignLabel;
        [SerializeField] UISprite campaignNoti;
        [SerializeField] UISprite clearIcon;
        [SerializeField] GameObject thumbBase;
        [SerializeField] ListCellLockedScreen lockedScreen;
        [SerializeField] GameObject commonContainer;
        [SerializeField] GameObject bottomContainer;
        [SerializeField] GameObject keyContainer;
        [SerializeField] protected TextureAssetLoader keyTexLoader;
        [SerializeField] protected UILabel keyItemName;
        [SerializeField] protected UILabel keyItemValue;

        /// <summary>
        /// Created in Awake under thumbBase with size 78, depth 5 and its detail window enabled.
        /// </summary>
        DalnomexThumbnailController rewardThumb;

        /// <summary>
        /// Id of the area last drawn, used to skip redraws. Until it is set, the first UpdateView
        /// always draws.
        /// </summary>
        string currentId;

        /// <summary>
        /// Right anchor offsets for the main label. Event areas use -15, which leaves the title
        /// more width than -115.
        /// </summary>
        readonly int NORMAL_RIGHT_ANCHOR = -115;
        readonly int SPECIAL_RIGHT_ANCHOR = -15;

        /// <summary>
        /// Ordered from hardest to easiest. Open difficulties fill the difficulties slots from
        /// index 0 in this order, while each closed one hides a slot counted from the end.
        /// </summary>
        readonly List<Difficulty> DIFFICULTY_LIST = new List<Difficulty>()
        {
            Difficulty.HELL, 
            Difficulty.HARD, 
            Difficulty.NORMAL,
        };

        /// <summary>
        /// Normal areas and daily gate events use y = 2. Every other area type uses y = -16.
        /// </summary>
        private readonly static Vector3 NORMAL_CONTAINER_POSITION = new Vector3(0.0f, 2.0f, 0.0f);
        private readonly static Vector3 EVENT_CONTAINER_POSITION = new Vector3(0.0f, -16.0f, 0.0f);

        //	@brief	UIWidgetをアサインするための処理
        public UIWidget widget{
            get { return cellWidget; }
        }

        /*
         *  @brief 初期化処理
         */
        void Awake ()
        {
            rewardThumb = DalnomexThumbnailController.Create(thumbBase, 78);
            rewardThumb.SetDepthWithRoot(5);
            rewardThumb.ActiveDetailWindow (true);
        }

        public void UpdateView(QuestSelectAreaVirtualCell _virtualArea)
        {
            if (_virtualArea == null)
            {
                return;
            }
            
            var areaInfo = _virtualArea.area;
            // For normal and tutorial areas, detail must provide status and clearRate entries for
            // every difficulty in DIFFICULTY_LIST.
            var detail = _virtualArea.userArea.detail;

            if (!string.IsNullOrEmpty(currentId) && currentId == areaInfo.areaId)
            {
                return;
            }

            this.SetBackground(areaInfo);
            this.mainLabel.text = areaInfo.name;
            this.leftLabel.text = areaInfo.subTitle;

            if (areaInfo.type == AreaType.EVENT)
            {
                this.mainLabel.rightAnchor.absolute = SPECIAL_RIGHT_ANCHOR;
            }
            else
            {
                this.mainLabel.rightAnchor.absolute = NORMAL_RIGHT_ANCHOR;
            }

            // pixel perfectで走らせないとずれる
            this.leftLabel.MakePixelPerfect();

            // The left base is widened to the subtitle's printed width plus 40 px. For example, a
            // left anchor of 0 and a 120 px label give a right anchor of 160. MakePixelPerfect
            // runs first so printedSize is current.
            this.leftBase.rightAnchor.absolute = this.leftBase.leftAnchor.absolute + (int)this.leftLabel.printedSize.x + 40;
            this.leftBase.ResetAndUpdateAnchors();

            if (areaInfo.type == AreaType.NORMAL || areaInfo.type == AreaType.TUTORIAL)
            {
                var index = 0;
                for (var n = 0; n < this.DIFFICULTY_LIST.Count; ++n)
                {
                    var _difficulty = this.DIFFICULTY_LIST[n];
                    var status = detail.status[_difficulty];

                    if (status == StageDifficultyStatus.CLOSE)
                    {
                        // Closed difficulties hide slots from the end. If HELL and HARD are
                        // closed, n = 0 hides slot 2 and n = 1 hides slot 1, then NORMAL is shown
                        // in slot 0, leaving index at 1.
                        var rif = this.DIFFICULTY_LIST.Count - (n + 1);
                        this.difficulties[rif].Hide();
                        continue;
                    }

                    this.difficulties[index].Show(_difficulty, status, detail.clearRate[_difficulty]);

                    ++index;
                }

                // When only one difficulty is visible, its title is turned off.
                if (index == 1)
                {
                    this.difficulties[0].EnableTitle(false);
                }

                this.bottomCenterLabel.enabled = false;
                this.bottomLeftLabel.enabled = true;
            }
            else
            {
                this.bottomLeftLabel.enabled = false;
                this.bottomCenterLabel.enabled = true;

                this.bottomCenterLabel.text = areaInfo.eventDescription;
                DalnomexLabelColor.UpdateLabelColor(this.bottomCenterLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE2, false);

                // Non-normal areas hide every difficulty row.
                foreach (var _difficulty in this.difficulties)
                {
                    _difficulty.Hide();
                }
            }

            // The new icon considers only NORMAL difficulty and also requires the area to be
            // challengeable.
            this.SetActiveNewIcon(_virtualArea.userArea.HasNewStage(Difficulty.NORMAL) && areaInfo.IsChallengeable());

            if (areaInfo.type == AreaType.NORMAL || areaInfo.type == AreaType.TUTORIAL)
            {
                this.clearIcon.enabled = _virtualArea.userArea.IsAllClear(Difficulty.NORMAL);

                var reward = areaInfo.GetClearReward(Difficulty.NORMAL);
                // The thumbnail is shown only for a non-null reward with a positive count.
                if (reward != null && Network.RewardHelper.GetRewardCount(reward) > 0)
                {
                    rewardThumb.UpdateReward(reward);
                    rewardThumb.UpdateRewardExpand(reward);

                    this.thumbBase.SetActive(true);
                }
                else
                {
                    this.thumbBase.SetActive(false);
                }
            }
            else
            {
                this.clearIcon.enabled = false;

                this.thumbBase.SetActive(false);
            }

            if(areaInfo.type == AreaType.NORMAL ||
                areaInfo.IsDailyGateEvent())
            {
                this.commonContainer.transform.localPosition = NORMAL_CONTAINER_POSITION;
            }
            else
            {
                this.commonContainer.transform.localPosition = EVENT_CONTAINER_POSITION;
            }
            
            // Shown only for NORMAL, so tutorial areas hide the bottom container even though they
            // get the normal difficulty layout.
            this.bottomContainer.SetActive(areaInfo.type == AreaType.NORMAL);
            
            
            if(areaInfo.IsDailyGateEvent() &&
                !string.IsNullOrEmpty(areaInfo.keyItemId) )
            {
                this.keyContainer.SetActive(true);
                keyTexLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(areaInfo.keyItemId));
                var master = DalnomexDataManager.GetMaster().GetKeyItem(areaInfo.keyItemId);
                var user = DalnomexDataManager.GetUser().GetUserKeyItem(areaInfo.keyItemId);
                // A missing user record shows a count of 0, and a missing master record shows an
                // empty name.
                var keyItemValue = user == null? 0 : user.quantity;
                this.keyItemName.text = master == null ? string.Empty : master.name;
                this.keyItemValue.text = Localize.Get("event.score_reward.popup.count", keyItemValue);
            }
            else
            {
                this.keyContainer.SetActive(false);
            }

            this.currentId = areaInfo.areaId;

            // キャンペーン情報表示
            var campaigns = DalnomexDataManager.GetMaster().GetCampaignInfo(areaInfo.areaId);


            // With no campaigns, both the label and its notification sprite are hidden.
            if (campaigns.Count == 0)
            {
                this.campaignNoti.enabled = this.campaignLabel.enabled = false;
            }
            else
            {
                this.campaignLabel.text = CampaignHelper.GetCampaignText(campaigns, CampaignHelper.ViewType.QUEST);
                this.campaignLabel.MakePixelPerfect();

                // Keeps the right edge fixed and grows the label leftwards by its printed width.
                // For example, a right anchor of -10 and a width of 100 give a left anchor of
                // -110.
                this.campaignLabel.leftAnchor.absolute = this.campaignLabel.rightAnchor.absolute - (int)this.campaignLabel.printedSize.x;

                this.campaignNoti.ResetAndUpdateAnchors();
                this.campaignNoti.enabled = this.campaignLabel.enabled = true;
            }

            if (areaInfo.IsChallengeable())
            {
                // 解放済みならロック画面解除
                this.lockedScreen.Disable();
            }
            else
            {
                // 未開放ならロック画面表示
                this.lockedScreen.Enable(QuestHelper.GetLockedDescription(areaInfo));
            }
        }

        private void SetActiveNewIcon(bool active)
        {
            this.newSprite.enabled = active;
        }

        private void SetBackground(Network.AreaInfo area)
        {
            // The background asset name comes straight from the area data.
            var name = area.background;
            this.backGroundTex.LoadAsset(name);
        }
    }
}
