/*
 * Shows the detail page for one tower floor: the floor's boss, the player's own record on it, an
 * enemy info cell and a list of winning teams. SetupStageInfo loads the floor's score data from
 * the server into stageScoreInfo. The other Setup methods read that data, and each checks for null
 * in its own way when the request failed. The skill popup's hide callback is set in SetupComplete
 * and cleared in EndTaskStart. It pairs with ShowSkillPopup, which marks the content busy, so
 * closing the popup clears the busy state again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;
using Network;
using GameEnum;
using Home.BattleSetting;
using Home.Gacha;

namespace Home.Tower
{
    public class TowerFloorInfoContent : BattleStageInfo
    {
        /// <summary>
        /// Tint for the boss thumbnail, keyed by attribute. Only these five attributes are keys,
        /// and the Dictionary indexer throws KeyNotFoundException for any other value.
        /// </summary>
        public static readonly Dictionary<GameEnum.Attribute, Color32> BOSS_ATTRIBUTE_COLOR = new Dictionary<GameEnum.Attribute, Color32>
        {
            { GameEnum.Attribute.BLUE,    new Color32(196, 241, 255, 255) },
            { GameEnum.Attribute.RED,     new Color32(255, 206, 213, 255) },
            { GameEnum.Attribute.GREEN,   new Color32(229, 251, 162, 255) },
            { GameEnum.Attribute.WHITE,   new Color32(255, 230, 183, 255) },
            { GameEnum.Attribute.BLACK,   new Color32(232, 212, 251, 255) }
        };

        [SerializeField]
        private TowerEnemyInfoRealCell enemyPrefab;

        [SerializeField]
        private UILabel maxDamage;
        [SerializeField]
        private UILabel cmdCount;
        [SerializeField]
        private UILabel totalDamage;

        [SerializeField]
        private List<UIWidget> normalTowerParts = null;
        [SerializeField]
        private List<UIWidget> bbTowerParts = null;

        /// <summary>
        /// The same object as battleSettingDisplay, cast in OnStart. The `as` cast gives null if
        /// the display is of another type, and every later member access on it would then throw.
        /// </summary>
        private TowerSettingDisplay rootDisplay = null;

        public override SelectState selectState
        {
            get { return SelectState.STAGE_INFO; }
        }

        public override System.Action OnClickBackButton
        {
            get { return new System.Action(_OnClickBackButton); }
        }

        public override string commonTitle
        {
            get { return Localize.Get("ui.header_title.tower_info"); }
        }

        protected override bool hasMasteringInfo
        {
            get
            {
                // False whenever the score request failed, because stageScoreInfo stays null after
                // the reset in SetupStageInfo.
                return stageScoreInfo != null && stageScoreInfo.stageAddInfo != null && stageScoreInfo.stageAddInfo.hasMasteringInfo;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            rootDisplay = battleSettingDisplay as TowerSettingDisplay;
        }

        public override void SetupComplete()
        {
            // Closing the popup opened by ShowSkillPopup ends the busy state it set.
            rootDisplay.skillPopup.OnHideAction = () => { SetBusy(false); };
            base.SetupComplete();
        }

        public override void EndTaskStart()
        {
            // Detaches the callback so that a popup hidden after teardown no longer changes this
            // content's busy state.
            rootDisplay.skillPopup.OnHideAction = null;
            base.EndTaskStart();
        }

        protected override System.Collections.IEnumerator SetupStageInfo()
        {
            // Cleared first, so a failed or empty response leaves null rather than the previous
            // floor's data.
            stageScoreInfo = null;
            var connection = new TowerGetStageScoreConnection(rootDisplay.selectedStageId, rootDisplay.selectedTowerId, dto =>
            {
                // A null dto makes the callback return false, and stageScoreInfo is not built.
                if (dto == null)
                {
                    return false;
                }

                stageScoreInfo = new TowerStageScoreInfo(dto);

                return true;
            });

            yield return connection;

            if (!connection.IsSuccess)
            {
                yield break;
            }
        }

        protected override void SetupMasteringInfo()
        {
            if (!hasMasteringInfo)
            {
                return;
            }

            // The thumbnail controller is created once and reused on later calls. Its collider is
            // turned off so the boss image does not react to taps.
            if (enemyThumbCon == null)
            {
                enemyThumbCon = DalnomexThumbnailController.Create(bossThumb.gameObject, bossThumb.width);
                enemyThumbCon.SetDepth(bossThumb.depth);
                enemyThumbCon.button.enabledCollider = false;
            }

            UITexture tex = enemyThumbCon.GetTexture();

            StageInfo stageData = DalnomexDataManager.GetMaster().GetStageInfo(rootDisplay.selectedStageId);
            // ボスBBの場合
            if (stageData != null && stageData.questType == StageQuestType.TOWER_BB)
            {
                // A TOWER_BB boss uses an enemy icon with a fixed rarity value and is tinted by
                // the boss attribute from the score data. Any other floor uses the matching card's
                // own icon, rarity and attribute.
                enemyThumbCon.UpdateCardByAssetName(DalnomexResourceDefine.Image.GetEnemyCharcterIcon(stageScoreInfo.stageAddInfo.resourceIcon), 3);
                tex.color = BOSS_ATTRIBUTE_COLOR[stageScoreInfo.stageAddInfo.bossAttr];
            }
            else
            {
                CardInfo cardData = DalnomexDataManager.GetMaster().GetCardInfo(stageScoreInfo.stageAddInfo.resourceIcon);
                enemyThumbCon.UpdateCardByAssetName(DalnomexResourceDefine.Image.GetCardIcon(stageScoreInfo.stageAddInfo.resourceIcon), cardData.rarity);
                tex.color = BOSS_ATTRIBUTE_COLOR[cardData.attribute];
            }

            bossName.text = stageScoreInfo.stageAddInfo.bossName;
            bossAttrIcon.spriteName = stageScoreInfo.stageAddInfo.bossAttr.GetSmallIconName();
            bossAttrText.text = Localize.Get("home.bigboss_attribute." + stageScoreInfo.stageAddInfo.bossAttr.GetAttributeString());
        }

        protected override void SetupUserScore()
        {
            base.SetupUserScore();

            var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(rootDisplay.selectedStageId);
            // Each list is shown only for its own quest type. A stage that is neither TOWER nor
            // TOWER_BB hides both lists.
            if (normalTowerParts != null)
            {
                for (int i = 0; i < normalTowerParts.Count; ++i)
                {
                    normalTowerParts[i].gameObject.SetActive(stageInfo.questType == StageQuestType.TOWER);
                }
            }
            if (bbTowerParts != null)
            {
                for (int i = 0; i < bbTowerParts.Count; ++i)
                {
                    bbTowerParts[i].gameObject.SetActive(stageInfo.questType == StageQuestType.TOWER_BB);
                }
            }

            var userStage = DalnomexDataManager.GetUser().GetUserStage(rootDisplay.selectedStageId);
            // With no user record for this stage, all three values show as zero.
            if (userStage == null)
            {
                maxDamage.text = "0";
                cmdCount.text = "0";
                totalDamage.text = "0";
            }
            else
            {
                maxDamage.text = userStage.maxBossDamage.ToString();
                cmdCount.text = userStage.turn.ToString();
                totalDamage.text = userStage.totalDamage.ToString();
            }
        }

        protected override void SetupEnemyInfoCell()
        {
            // Builds one real cell for the enemy block and wires its long-press handlers to this
            // content. virtualWinners then gets a matching virtual cell sized to the real cell's
            // height.
            var enemyCell = TowerEnemyInfoRealCell.Create(
                enemyPrefab,
                stageScoreInfo,
                rootDisplay.selectedStageId);
            enemyCell.ShowCardDetail = ShowCardDetail;
            enemyCell.OpenSkillPopup = ShowSkillPopup;
            listArea.CellAdd(enemyCell);
            virtualWinners.Add(new TowerEnemyInfoVirtualCell(enemyCell.Height));
        }

        protected override void SetupWinnerInfoCell()
        {
            // The ten real cells are added before the null check, so they exist even when no score
            // data arrived and no virtual rows follow.
            for (int i = 0; i < 10; i++)
                listArea.CellAdd(BattleWinnerRealCell.Create(winnerPrefab, OnClickTeamBtn));

            var stageData = DalnomexDataManager.GetMaster().GetStageInfo(battleSettingDisplay.selectedStageId);
            if (stageScoreInfo == null)
                return;
            // Any info type other than HISCORE shows the latest list. The position index i goes to
            // each row.
            if (currentInfoType == StageInfoType.HISCORE)
            {
                var hiscoreCalculations = stageScoreInfo.topList;
                for (int i = 0; i < hiscoreCalculations.Count; i++)
                {
                    virtualWinners.Add(new BattleWinnerVirtualCell(i, hiscoreCalculations[i], stageData, true));
                }
            }
            else // BattleStageInfo.StageInfoType.LATEST
            {
                var latestCalculations = stageScoreInfo.latestList;
                for (int i = 0; i < latestCalculations.Count; i++)
                {
                    virtualWinners.Add(new BattleWinnerVirtualCell(i, latestCalculations[i], stageData, true));
                }
            }
        }

        protected void ShowSkillPopup(SkillInfoButton button)
        {
            if (!IsActionEnabled)
                return;
            // Stays busy until the popup's OnHideAction set in SetupComplete runs.
            SetBusy(true);
            rootDisplay.skillPopup.Show(button.skillInfo, button.skillInfo.maxLevel, button.rootObj.transform);
        }

        private void _OnClickBackButton()
        {
            if (!IsActionEnabled)
                return;
            // Marks the content busy before asking the root display to return to the tower top.
            SetBusy(true);
            rootDisplay.SelectTowerTop();
        }
    }
}
