/*
 * Fills a tower battle's result panel from quest end data and plays its grade animation. Create
 * builds the panel under a parent window, then SetRecordParam must run before startAnimation,
 * because it sets isBBTower, which picks the child content that animates. Score labels for both
 * the normal and the big boss layout are filled on every call. The stage's quest type then decides
 * which layout is hidden and which child content receives the quest end data.
 */
using System.Collections;
using GameEnum;
using Network;
using TalsaRa;
using Home.BattleSetting;
using Home.Event;
using Home.Quest;

namespace Home.Tower
{
    public class TowerResultContent : MonoBehaviourExtend
    {
        [UnityEngine.SerializeField]
        private UIWidget normalBestScore = null;
        [UnityEngine.SerializeField]
        private UILabel stageScore = null;
        [UnityEngine.SerializeField]
        private UISprite userGrade = null;
        [UnityEngine.SerializeField]
        private UILabel noGrade = null;
        [UnityEngine.SerializeField]
        private UILabel maxDamage = null;
        [UnityEngine.SerializeField]
        private UILabel commandCnt = null;

        [UnityEngine.SerializeField]
        private UIWidget bbtowerBestScore = null;
        [UnityEngine.SerializeField]
        private UILabel stageScoreBB = null;
        [UnityEngine.SerializeField]
        private UISprite userGradeBB = null;
        [UnityEngine.SerializeField]
        private UILabel maxDamageBB = null;
        [UnityEngine.SerializeField]
        private UILabel noGradeBB = null;

        [UnityEngine.SerializeField]
        private QuestGradeContent content = null;
        [UnityEngine.SerializeField]
        private BigBossResultContent bbcontent = null;

        /// <summary>
        /// Set to true only by SetRecordParam on a TOWER_BB stage; left false, startAnimation runs
        /// the normal grade content's animation.
        /// </summary>
        private bool isBBTower = false;

        public static TowerResultContent Create(UnityEngine.GameObject parent)
        {
            // Each call instantiates a new copy of the prefab, then parents it and copies the
            // parent's layer so it draws with the window.
            var content = UnityEngine.Object.Instantiate<TowerResultContent>(UnityEngine.Resources.Load<TowerResultContent>("Prefabs/Window/Quest/TowerResultContent"));
            content.MoveParentWithLocalTransform(parent);
            content.SetLayer(parent.layer);

            return content;
        }

        public void SetRecordParam(Network.QuestEndInfo questEndData)
        {
            var score = 0;
            // A missing best score, or one with zero turns, counts as no clear, and both layouts
            // show zeros with the no-grade label.
            if (questEndData.bestScore == null || questEndData.bestScore.turn == 0)
            {
                userGrade.gameObject.SetActive(false);
                userGradeBB.gameObject.SetActive(false);
                noGrade.gameObject.SetActive(true);
                noGradeBB.gameObject.SetActive(true);
                stageScore.text = stageScoreBB.text = Localize.Get("tower.score.value", 0);
                // Only the normal layout has a command count label, so there is no big boss
                // counterpart to reset.
                maxDamage.text = maxDamageBB.text =  "0";
                commandCnt.text = "0";
            }
            else
            {
                score = questEndData.bestScore.score;
                userGrade.gameObject.SetActive(true);
                userGradeBB.gameObject.SetActive(true);
                // Both layouts show the same grade sprite, taken from the best score's grade.
                userGrade.spriteName = userGradeBB.spriteName = GameEnumExtend.GetSpriteName(questEndData.bestScore.grade);
                noGrade.gameObject.SetActive(false);
                noGradeBB.gameObject.SetActive(false);
                stageScore.text = stageScoreBB.text = Localize.Get("tower.score.value", TalsaRa.Utility.ConvertCommaNumberString(questEndData.bestScore.score));
                // Normal layout: max boss damage and turn count of the best score.
                maxDamage.text = TalsaRa.Utility.ConvertCommaNumberString(questEndData.bestScore.maxBossDamage);
                // The big boss layout shows total damage where the normal layout shows max boss
                // damage.
                maxDamageBB.text = TalsaRa.Utility.ConvertCommaNumberString(questEndData.bestScore.totalDamage);
                commandCnt.text = questEndData.bestScore.turn.ToString();
            }

            var stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(questEndData.preData.stageId);
            // ボスBBの場合
            if (stageInfo.questType == StageQuestType.TOWER_BB)
            {
                // Big boss stage: the normal grade content and best score block are hidden, and
                // the big boss content gets the data.
                content.gameObject.SetActive(false);
                normalBestScore.gameObject.SetActive(false);
                bbcontent.SetParam(questEndData, true);
                isBBTower = true;
            }
            else
            {
                // Any other quest type hides the big boss widgets and feeds the normal grade
                // content instead.
                bbtowerBestScore.gameObject.SetActive(false);
                bbcontent.gameObject.SetActive(false);
                content.SetParam(questEndData, true);
            }
        }

        /// <summary>
        /// Yields until the animation of whichever content SetRecordParam kept visible has
        /// finished, so a caller can wait on it as one step.
        /// </summary>
        public IEnumerator startAnimation()
        {
            if (isBBTower)
            {
                yield return StartCoroutine(bbcontent.startAnimation());
            }
            else
            {
                yield return StartCoroutine(content.startAnimation());
            }
        }
    }
}
