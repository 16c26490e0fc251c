/*
 * Drives the quest result panel. SetUp fills in the title, level, gauge, remaining exp, gained exp
 * and gained luna from the before and after snapshots. ExecuteLevelUpAnimation then animates the
 * gauge one level at a time, and ExecuteShowItem reveals dropped rewards in a staggered show phase
 * followed by an open phase. Remaining exp is updated only through expText, so tweens write
 * through that property. Instantiated drop items and the effect loader are kept so EndTask can
 * destroy them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;

namespace Home.Quest
{
    //リザルトのプレイヤー経験値やドロップアイテムを表示するためのクラスです。
    public class QuestUserResultContent :MonoBehaviourExtend
    {
        /// <summary>
        /// Caps the number of reward slots, so dropItemBases needs at least this many entries. The
        /// same value is also passed as the id of the first looping sound effect, alongside 13 for
        /// the second.
        /// </summary>
        const int MAX_SHOW_ITEM = 12;

        [SerializeField] Spine.Unity.SkeletonAnimation levelupSpine;
        [SerializeField] QuestResultDropItem dropItem;
        [SerializeField] BattleResultDisplayBase battleResultDisplay;
        [SerializeField] UIEventListener touchScreen;
        [SerializeField] UILabel touchScreenText;
        [SerializeField] UIPanel uiPanel;
        [SerializeField] UIProgressBar levelGauge;
        [SerializeField] UILabel nextLevelExpBase;
        [SerializeField] UILabel nextLevelExp;
        [SerializeField] UILabel levelText;
        [SerializeField] UILabel lunaLabel;                    // 獲得ルナ.
        [SerializeField] UILabel expLabel;                     // 獲得経験値.
        [SerializeField] UILabel headlineTitle;
        [SerializeField] List<UIWidget> dropItemBases;
        [SerializeField] Transform container;
               /// <summary>
               /// Drop items instantiated by ExecuteShowItem, destroyed in EndTask.
               /// </summary>
               List<GameObject> createdObjects = new List<GameObject>();
        public UIPanel panel
        {
            get { return this.uiPanel; }
        }

        public Transform contentTransform
        {
            get { return container; }
        }

        int _expText;

        /// <summary>
        /// The setter also redraws and re-anchors the next-level label.
        /// </summary>
        public int expText
        {
            get { return _expText; }
            set
            {
                _expText = value;
                SetNextLevelExp(value);
            }
        }
        AssetLoader effectLoader;

        /// <summary>
        /// 初期化.
        /// </summary>
        void Start()
        {
            SetExecuteButotn(false);
            touchScreen.gameObject.SetActive(false);
            touchScreenText.text = Localize.Get("ui.touch_screen");
        }

        /// <summary>
        /// プレイヤー経験値とドロップアイテムの初期化処理
        /// </summary>
        /// <param name="stage">ステージデータ.</param>
        /// <param name="userData">ユーザーデータ.</param>
        /// <param name="preData">クエスト終了前データ.</param>
        public void SetUp(Network.StageInfo stage, Network.BattleEndUserInfo userData, Network.PreQuestEndDto preData)
        {
            headlineTitle.text = stage.name;

            // Exp values are made relative to the level's start. For example, start 100, end 300
            // and current 150 give max 200 and current 50, so the gauge shows 0.25 and 150
            // remains.
            var max = userData.before.end - userData.before.start;
            var current = userData.before.current - userData.before.start;

            SetLevelText( userData.before.level );

            // At max rank the gauge is full and the remaining exp is 0.
            if (userData.before.level == DalnomexDataManager.GetMaster().GetMaxRank() )
            {
                expText = 0;
                levelGauge.value = 1;
            }
            else
            {
                expText = max - current;
                levelGauge.value = (float)current / (float)max;
            }

            expLabel.text = string.Empty + (userData.after.current - userData.before.current);
            
            // Gained luna is the current user luna minus preData.luna, so it relies on user data
            // already holding the post-quest value.
            lunaLabel.text = Utility.ConvertLunaText(DalnomexDataManager.GetUser().luna - preData.luna);
            
        }

        /// <summary>
        /// 経験値バーのアニメーション再生処理
        /// </summary>
        /// <param name="userData">ユーザーデータ.</param>
        public IEnumerator ExecuteLevelUpAnimation(Network.BattleEndUserInfo userData)
        {
            // Players already at max rank get no animation.
            if (userData.before.level == DalnomexDataManager.GetMaster().GetMaxRank())
            {
                yield break;
            }

            // Sounds loop only when exp changed, but both loops are stopped at the end either way.
            if (userData.before.current != userData.after.current)
            {
                battleResultDisplay.PlayLoopSE(DalnomexResourceDefine.SE.Common.FIGURE, MAX_SHOW_ITEM);
                battleResultDisplay.PlayLoopSE(DalnomexResourceDefine.SE.Common.GAUGE, 13);
            }

            // Each level from before to after is animated in turn. With a level 3 range of 100–300
            // and a level 4 range of 300–600, going from level 3 at 150 to level 4 at 420 animates
            // 150→300, plays the level-up, then animates 300→420.
            for (var n = userData.before.level; n <= userData.after.level; n++)
            {
                var levelMinMax = RankExpDefine.GetLevelMinMax(n);
                var start = levelMinMax.Item1;
                var end = levelMinMax.Item2;
                var current = levelMinMax.Item1;
                var to = levelMinMax.Item2;

                if (n == userData.after.level)
                {
                    to = userData.after.current;
                }

                if (userData.before.level == n)
                {
                    current = userData.before.current;
                }

                yield return StartCoroutine(ExpupAnimation(start, end, current, to));

                // A level-up plays only when the gauge reached the level's end and this is not the
                // final level.
                if (to == end && userData.after.level != n)
                {
                    CreateLevelupSpine();

                    SetLevelText(n + 1);
                    // Reaching max rank mid-loop fills the gauge, shows 0 remaining and breaks,
                    // skipping the 0.1 s wait.
                    if (n + 1 == DalnomexDataManager.GetMaster().GetMaxRank())
                    {
                        levelGauge.value = 1;
                        SetNextLevelExp(0);
                        break;
                    }

                    var nextLevelMinMax = RankExpDefine.GetLevelMinMax(n + 1);
                    levelGauge.value = 0;
                    SetNextLevelExp(nextLevelMinMax.Item2 - nextLevelMinMax.Item1);
                }

                yield return new WaitForSeconds(0.1f);
            }

            battleResultDisplay.StopLoopSE(MAX_SHOW_ITEM);
            battleResultDisplay.StopLoopSE(13);
        }

        void CreateLevelupSpine()
        {
            var sa = Instantiate(levelupSpine);
            AddChildWithLocalTransform(sa.gameObject);
            sa.state.SetAnimation( 0, "animation" , false );
            // The spine instance removes itself after 1 second.
            Destroy(sa.gameObject, 1f);
        }

        private IEnumerator ExpupAnimation(int start, int max, int current, int to)
        {
            // Duration scales with the share of the level covered, and a full level takes 1.5 s.
            // For example, 150→300 in 100–300 gives 0.75 × 1.5 = 1.125 s.
            float duration = ((float)to - current) / ((float)max - start) * 1.5f;

            // Resets the remaining exp to this level's starting value so the count tween starts
            // from it.
            expText = max - current;
            float toGauge = ((float)to - start) / ((float)max - start);

            var seq = DOTween.Sequence();
            // Joined tweens, so the gauge and the exp count run in parallel for the same duration.
            seq.Join(DOTween.To(() => { return levelGauge.value; }, (float a) => { levelGauge.value = a; }, toGauge, duration));
            seq.Join(DOTween.To(() => { return expText; }, (int x) => { expText = x; }, max - to, duration));
            seq.Play();
            yield return seq.WaitForCompletion();
        }

        public IEnumerator ExecuteShowItem(Dalnomex.Api.RewardDto reward)
        {
            if (reward == null)
            {
                yield break;
            }

            // If no normal rewards remain after Divide, the method ends before the effect is
            // loaded.
            var rewards = Network.RewardHelper.Divide(reward.normal);
            if (rewards.Count == 0)
            {
                yield break;
            }

            var loadEffect = true;

            // The loader is added once and reused on later calls.
            if( effectLoader == null )
            {
                effectLoader = this.AddComponent< AssetLoader >();
            }

            effectLoader.LoadMainAsset<GameObject>(DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_REWARD, (isSuccess, asset) =>
            {
                // loadEffect is cleared whether or not loading succeeded, and the effect is cached
                // only when an asset arrived.
                loadEffect = false;

                if (asset != null)
                {
                    CachingEffector.Instance.Prepare(DalnomexResourceDefine.Effect.Home.BATTLE_RESULT_REWARD, asset, 1);
                }
            });

            var items = new List<QuestResultDropItem>();

            // At most MAX_SHOW_ITEM rewards are shown, and each one starts showing 0.3 s after the
            // previous.
            for (var i = 0; i < Mathf.Min(rewards.Count, MAX_SHOW_ITEM); i++)
            {
                var itemBase = dropItemBases[i];
                var item = Instantiate(dropItem);
                item.MoveParentWithLocalTransform(itemBase.gameObject);

                this.createdObjects.Add(item.gameObject);

                items.Add(item);

                StartCoroutine(item.Show(rewards[i], i * 0.3f));
            }

            // Waits for every item to finish showing, then for the effect load, then pauses 0.4 s
            // before opening the items 0.15 s apart.
            yield return new WaitUntil(() => { return !items.Exists(e => !e.isShowDone); });
            yield return new WaitUntil(() => { return !loadEffect; });
            yield return new WaitForSeconds(0.4f);

            for (var i = 0; i < items.Count; i++)
            {
                StartCoroutine(items[i].Open(i * 0.15f));
            }

            yield return new WaitUntil(() => { return !items.Exists(e => !e.isOpenDone); });
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public void EndTask()
        {
            for (var i = 0; i < this.createdObjects.Count; i++)
            {
                // Entries may already be destroyed, so each one is null-checked.
                if (this.createdObjects[i] != null)
                {
                    Destroy(this.createdObjects[i]);
                }
            }

            if (this.effectLoader != null)
            {
                Destroy(this.effectLoader);
            }
        }

        /// <summary>
        /// プレイヤーレベルの表示を設定する
        /// </summary>
        /// <param name="level">表示するプレイヤーのレベル.</param>
        public void SetLevelText(int level)
        {
            levelText.text = Localize.Get("home.quest_result.level", level);
        }

        /// <summary>
        /// 次のレベルまでの経験値の表示を設定する
        /// </summary>
        /// <param name="exp">表示する経験値.</param>
        void SetNextLevelExp(int exp)
        {
            nextLevelExp.text = string.Empty + exp;
            nextLevelExp.MakePixelPerfect();
            // Anchors the label left of its base by its printed width plus 10. For example, a
            // width of 40 gives -50, after which the base re-anchors.
            nextLevelExp.leftAnchor.absolute = -Mathf.RoundToInt(nextLevelExp.printedSize.x) - 10;
            nextLevelExpBase.ResetAndUpdateAnchors();
        }

        /// <summary>
        /// ボタンのアクティブ設定
        /// アクティブがfalseの場合は押下不可
        /// コールバックを設定する場合はアクティブをtrueにして呼び出す事
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        /// <param name="callback">Callback.</param>
        public void SetExecuteButotn(bool active, Action callback = null)
        {
            touchScreen.gameObject.SetActive(active);
            // Clears the previous handler so callbacks do not stack across calls.
            touchScreen.onClick = null;

            if (callback != null)
            {
                touchScreen.onClick += (go) =>
                {
                    callback.InvokeSafe();
                };
            }
        }

        public void Disable()
        {
            // Disable and Enable toggle only the panel component.
            this.panel.enabled = false;
        }

        public void Enable()
        {
            this.panel.enabled = true;
        }
        
    }
}
