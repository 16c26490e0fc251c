/*
 * Drives the player panel of the arena battle-result screen: it shows level and experience, the
 * rewards earned, and the arena grade with its sub-condition, and then animates how these change.
 * SetUp fills every widget from the pre-battle ("before") values. A coroutine caller then runs
 * ExecuteLevelUpAnimation and ExecuteGradeUpAnimation to tween the gauges toward the "after"
 * values. The expText property links the two halves: each tween step writes the remaining
 * experience through it, which refreshes and re-anchors the label. Gauge sounds use loop channels
 * 12 and 13 on battleResultDisplay, which are started and stopped around the tweens.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Home.Quest
{
    public class ArenaUserResultContent : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField] private SkeletonAnimation levelupSpine;
        [SerializeField] private ArenaResultDisplay battleResultDisplay;
        [SerializeField] private DalnomexButtonBase executeButton;
        [SerializeField] private UIPanel uiPanel;

        /// <summary>
        /// レベルゲージ
        /// </summary>
        [SerializeField] private UIProgressBar levelGauge;

        /// <summary>
        /// グレードゲージ
        /// </summary>
        [SerializeField] private UIProgressBar gradeGauge;

        /// <summary>
        /// 次のレベルまでの経験値の見出しラベル
        /// </summary>
        [SerializeField] private UILabel nextLevelExpBase;

        /// <summary>
        /// 右側の次のレベルまでの経験値
        /// </summary>
        [SerializeField] private UILabel nextLevelExp;

        /// <summary>
        /// レベル
        /// </summary>
        [SerializeField] private UILabel levelText;

        /// <summary>
        /// 獲得したルナ
        /// </summary>
        [SerializeField] private UILabel lunaLabel;

        /// <summary>
        /// 獲得したシルバーメダル
        /// </summary>
        [SerializeField] private UILabel silverMedalLabel;

        /// <summary>
        /// 獲得したゴールドメダル
        /// </summary>
        [SerializeField] private UILabel goldMedalLabel;

        /// <summary>
        /// 獲得経験値
        /// </summary>
        [SerializeField] private UILabel expLabel;

        /// <summary>
        /// 階級
        /// </summary>
        [SerializeField] private UILabel userRank;

        /// <summary>
        /// 階級アイコン
        /// </summary>
        [SerializeField] private TextureAssetLoader gradeTexture;

        /// <summary>
        /// 次の階級までの勝利数条件
        /// </summary>
        [SerializeField] private UILabel nextRankWinCondition;
        [SerializeField] private TextureAssetLoader goldMedalLoader;
        [SerializeField] private TextureAssetLoader silverMedalLoader;
        [SerializeField] private UIWidget goldMedalContainer;

        [SerializeField] private ArenaSubCondition _subCondition;

        [SerializeField] private GameObject _streakGroup;

        [SerializeField] private UILabel _streakLabel;

        [SerializeField] private Transform container;

        /// <summary>
        /// Backing value for the remaining-experience number; it is changed only through expText so
        /// that the label always follows it.
        /// </summary>
        private int _expText = 0;

        public UIPanel panel
        {
            get { return this.uiPanel; }
        }

        public Transform contentTransform
        {
            get { return this.container; }
        }

        /// <summary>
        /// The setter has a side effect: every write, including each frame of the integer tween in
        /// ExpupAnimation, rewrites and re-anchors the nextLevelExp label.
        /// </summary>
        public int expText
        {
            get
            {
                return this._expText;
            }

            set
            {
                this._expText = value;
                this.SetNextLevelExp(value);
            }
        }

        private void Start()
        {
            // The execute button starts hidden with no click callback until a caller passes one to
            // SetExecuteButotn.
            SetExecuteButotn(false);
            this.executeButton.gameObject.SetActive(false);
            // The gold and silver medal icons are requested here, once per instance, no matter
            // what the battle result was.
            this.goldMedalLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(ArenaResultDisplay.GOLD_MEDAL_ID));
            this.silverMedalLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(ArenaResultDisplay.SILVER_MEDAL_ID));
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void SetUp(
            Network.BattleEndUserInfo userData,
            Network.PreArenaEndDto preData,
            Network.ArenaEndGradeInfo beforeArenaGrade,
            Network.ArenaEndGradeInfo afterArenaGrade
        )
        {
            // Both values are offsets from the start of the current level's range. For example,
            // with start 100, end 300 and current 180, totalExpRequire is 200 and
            // currentExpRequire is 80, so the remaining experience is 120 and the gauge is 0.4.
            var totalExpRequire = userData.before.end - userData.before.start;
            var currentExpRequire = userData.before.current - userData.before.start;

            this.SetLevelText(userData.before.level);
            // At the maximum level the gauge is shown full with 0 remaining, which also avoids
            // dividing by a level range that may not apply.
            if (userData.before.level == DalnomexDataManager.GetMaster().GetMaxRank())
            {
                this.expText = 0;
                this.levelGauge.value = 1.0f;
            }
            else
            {
                this.expText = totalExpRequire - currentExpRequire;
                this.levelGauge.value = (float)currentExpRequire / (float)totalExpRequire;
            }

            // Earned experience is the difference between the after and before current totals.
            // Earned luna is the user's present luna minus the pre-battle snapshot in preData.
            this.expLabel.text = string.Empty + (userData.after.current - userData.before.current);
            this.lunaLabel.text = global::Utility.ConvertLunaText(DalnomexDataManager.GetUser().luna - preData.luna);
            this.silverMedalLabel.text = this.battleResultDisplay.GetSilverMedal().ToString();
            this.goldMedalLabel.text = this.battleResultDisplay.GetGoldMedal().ToString();

            // The grade widgets start at the pre-battle grade so that ExecuteGradeUpAnimation can
            // later animate toward afterArenaGrade.
            this.userRank.text = beforeArenaGrade.grade.name;
            this.gradeTexture.LoadAsset(DalnomexResourceDefine.Image.GetArenaIcon(beforeArenaGrade.gradeId));

            // At the top grade the gauge is switched off, there is no win condition to show, and
            // the sub-condition view is reset through its null branch.
            if (beforeArenaGrade.isMaxGrade)
            {
                this.gradeGauge.enabled = false;
                this.nextRankWinCondition.text = Localize.Get("arena.subcondition.non");
                this.SetSubCondition(null, null);
            }
            else
            {
                var point = beforeArenaGrade.point;
                // The gauge is progress through the grade's point range. For example, with min 10,
                // max 20 and current 14 it is 0.4, and the label passes 6 as the remaining wins.
                this.gradeGauge.value = (float)(point.current - point.min) / (float)(point.max - point.min);
                this.nextRankWinCondition.text = Localize.Get("arena.result.user_grade.win", point.max - point.current);
                // The next-grade requirement comes from the before grade, but the player's
                // progress on it (cleared, current streak) comes from the after grade.
                this.SetSubCondition(beforeArenaGrade, afterArenaGrade.subcondition);
            }
        }

        /// <summary>
        /// A null arena means there is no next grade to reach. The view then gets a null
        /// description marked as cleared, and the streak row is hidden.
        /// </summary>
        private void SetSubCondition(
            Network.ArenaEndGradeInfo arena,
            Network.ArenaGradeSubConditionInfo userSubCondition)
        {
            if (arena != null)
            {
                string description = string.Empty;
                bool cleared = false;
                // All three values keep their defaults when the next grade has no sub-condition,
                // so the view shows an empty, uncleared description.
                int streak = 0;
                if (arena != null && arena.nextGrade != null && arena.nextGrade.subCondition != null)
                {
                    description = this.GetSubConditionDesription(arena.nextGrade.subCondition);

                    if (userSubCondition != null)
                    {
                        cleared = userSubCondition.cleared;
                        if (arena.nextGrade.subCondition.type == GameEnum.SubConditionType.WINNING_STREAK)
                        {
                            // The streak still needed is the required count minus the current
                            // streak. For example, 5 - 3 = 2. It stays 0 when userSubCondition is
                            // null, as it is on the grade-up path.
                            streak = arena.nextGrade.subCondition.count - userSubCondition.currentStreak;
                        }
                    }
                }

                _subCondition.InitView(description, cleared);
                // A zero or negative remainder, meaning the streak has already been met, hides the
                // streak row.
                if (streak > 0)
                {
                    _streakGroup.SetActive(true);
                    _streakLabel.text = Localize.Get("arena.subcondition.winning_streak.remain", streak);
                }
                else
                {
                    _streakGroup.SetActive(false);
                }
            }
            else
            {
                _subCondition.InitView(null, true);
                _streakGroup.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the localized text for a sub-condition. It returns an empty string for an
        /// unhandled type, or when the master-data lookup for the named grade or character finds
        /// nothing.
        /// </summary>
        public string GetSubConditionDesription(Network.GradeSubConditionInfo condition)
        {
            switch (condition.type)
            {
                case GameEnum.SubConditionType.WINNING_STREAK:
                    return Localize.Get("arena.subcondition.winning_streak", condition.count);

                case GameEnum.SubConditionType.WIN_AGAINST_GRADE_USER:
                    var targetGrade = DalnomexDataManager.GetMaster().GetGradeInfo(condition.gradeId);
                    if (targetGrade != null)
                    {
                        return Localize.Get("arena.subcondition.win_against_grade_user", targetGrade.name);
                    }

                    break;

                case GameEnum.SubConditionType.WIN_BY_CHARACTER:
                    var targetCharacter = DalnomexDataManager.GetMaster().GetCharacterInfo(condition.characterId);
                    if (targetCharacter != null)
                    {
                        // Only the Japanese character name (name.ja) is used here.
                        return Localize.Get("arena.subcondition.win_by_character", targetCharacter.name.ja);
                    }

                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// 階級又は称号ゲージの増減演出
        /// </summary>
        public IEnumerator ExecuteGradeUpAnimation
        (
            GameEnum.BattleEndType endType,
            Network.ArenaEndGradeInfo beforeArenaGrade,
            Network.ArenaEndGradeInfo afterArenaGrade,
            Dalnomex.Api.RewardDto promotionRewards
        )
        {
            // マスターランクの場合切り上げる.
            if (beforeArenaGrade.isMaxGrade)
            {
                // At the top grade there is nothing to animate, so the coroutine ends before any
                // sound or popup.
                yield break;
            }

            // 勝利の場合は、現在の階級のゲージをアニメーションさせる.
            if (endType == GameEnum.BattleEndType.WIN)
            {
                // A win adds one point, capped at the grade maximum. If current already equals
                // max, winCount equals current and the gauge is left untouched.
                var winCount = Mathf.Min(beforeArenaGrade.point.current + 1, beforeArenaGrade.point.max);
                if (winCount > beforeArenaGrade.point.current)
                {
                    var point = beforeArenaGrade.point;
                    float afterAmount = (float)(winCount - point.min) / (float)(point.max - point.min);
                    // The gauge loop sound runs on channel 13 only while the 0.5-second tween is
                    // playing.
                    this.battleResultDisplay.PlayLoopSE(DalnomexResourceDefine.SE.Common.GAUGE, 13);
                    yield return DOTween.To(() => this.gradeGauge.value, x => this.gradeGauge.value = x, afterAmount, 0.5f).SetEase(Ease.OutQuad).WaitForCompletion();
                    this.battleResultDisplay.StopLoopSE(13);
                    nextRankWinCondition.text = Localize.Get("arena.result.user_grade.win", point.max - winCount);
                    yield return new WaitForSeconds(0.5f);
                }
            }

            // 現在のアリーナのIDと比較して階級が変化しているか確認する.
            var isGradeUped = beforeArenaGrade.gradeId != afterArenaGrade.gradeId;
            if (isGradeUped)
            {
                // 階級とアイコンを更新する.
                this.userRank.text = afterArenaGrade.grade.name;
                this.gradeTexture.LoadAsset(DalnomexResourceDefine.Image.GetArenaIcon(afterArenaGrade.gradeId));
                // After a grade change the gauge is switched off rather than reset, and the label
                // shows the full point span of the new grade as the wins needed.
                this.gradeGauge.enabled = false;

                if (afterArenaGrade.isMaxGrade)
                {
                    this.nextRankWinCondition.text = Localize.Get("arena.subcondition.non");
                }
                else
                {
                    this.nextRankWinCondition.text = Localize.Get(
                        "arena.result.user_grade.win",
                        afterArenaGrade.point.max - afterArenaGrade.point.min);
                }

                // Passing null player progress makes the new grade's sub-condition show as not
                // cleared, with the streak row hidden.
                this.SetSubCondition(afterArenaGrade, null);

                // ポップアップを表示させる.
                var popupWait = false;
                var popup = BattleResultGradeUpWindow.Create(this.gameObject, afterArenaGrade.grade, promotionRewards);

                // If no popup is created, the coroutine ends at once without waiting for
                // confirmation.
                if (popup == null)
                {
                    yield break;
                }

                popup.AddWindowButton(
                DalnomexCommonWindowBase.ButtonType.SINGLE_OK,
                () =>
                {
                    // The flag is set inside the OK handler, so the WaitUntil below holds the
                    // coroutine until the player confirms.
                    popupWait = true;
                    popup.Close();
                }
                );

                popup.Open();

                // ポップアップの「OK」待ち
                yield return new WaitUntil(() => popupWait);
            }
        }

        /// <summary>
        /// Animates the level gauge level by level from before.level up to after.level, inclusive.
        /// Each level's range comes from RankExpDefine. The first level starts from before.current
        /// and the last level stops at after.current.
        /// </summary>
        public IEnumerator ExecuteLevelUpAnimation(Network.BattleEndUserInfo userData)
        {
            if (userData.before.level == DalnomexDataManager.GetMaster().GetMaxRank())
            {
                // レベルがマックスレベルの時はなにもしない
                yield break;
            }

            // Sounds on channels 12 and 13 start only when experience changed. The stop calls at
            // the end run in every case except the early exit at max level.
            if (userData.before.current != userData.after.current)
            {
                // 経験値に変更がある時だけSEを再生する
                this.battleResultDisplay.PlayLoopSE(DalnomexResourceDefine.SE.Common.FIGURE, 12);
                this.battleResultDisplay.PlayLoopSE(DalnomexResourceDefine.SE.Common.GAUGE, 13);
            }

            // Example: with before at level 3, current 250 in the range 200–300, and after at
            // level 4, current 350 in the range 300–450, level 3 animates 250→300 and levels up,
            // then level 4 animates 300→350.
            for (var level = userData.before.level; level <= userData.after.level; level++)
            {
                var minMax = RankExpDefine.GetLevelMinMax(level);
                var start = minMax.Item1;
                var end = minMax.Item2;
                var current = minMax.Item1;
                var to = minMax.Item2;
                if (level == userData.after.level)
                {
                    to = userData.after.current;
                }

                if (userData.before.level == level)
                {
                    current = userData.before.current;
                }

                yield return this.StartCoroutine(this.ExpupAnimation(start, end, current, to));

                // レベルアップした場合
                if (to == end && userData.after.level != level)
                {
                    this.CreateLevelupSpine();
                    this.SetLevelText(level + 1);
                    // Reaching the maximum level fixes the gauge at full with 0 remaining and
                    // leaves the loop. Execution still falls through to the sound stops below.
                    if (level + 1 == DalnomexDataManager.GetMaster().GetMaxRank())
                    {
                        this.levelGauge.value = 1.0f;
                        this.SetNextLevelExp(0);
                        break;
                    }

                    // 次のレベルの最小/最大値を取得する.
                    var nextMinMax = RankExpDefine.GetLevelMinMax(level + 1);
                    var nextRequire = nextMinMax.Item2 - nextMinMax.Item1;
                    // The gauge and remaining value are reset for the next level before its
                    // iteration tweens from that level's minimum.
                    this.levelGauge.value = 0.0f;
                    this.SetNextLevelExp(nextRequire);
                }

                yield return new WaitForSeconds(0.1f);
            }

            this.battleResultDisplay.StopLoopSE(12);
            this.battleResultDisplay.StopLoopSE(13);
        }

        private void CreateLevelupSpine()
        {
            // Each level-up spawns its own copy of the effect, parents it to this object, and
            // destroys it one second later.
            var spine = GameObject.Instantiate(this.levelupSpine);
            this.AddChildWithLocalTransform(spine.gameObject);
            spine.state.SetAnimation(0, "animation", false);
            GameObject.Destroy(spine.gameObject, 1.0f);
        }

        private IEnumerator ExpupAnimation(int start, int max, int current, int to)
        {
            //ゲージがMAXになるまでの時間(秒)
            var duration = ((float)to - (float)current) / ((float)max - (float)start) * 1.5f;
            // The label jumps to the remaining experience measured from current before tweening
            // down to max - to. In the example above, it goes from 50 to 0.
            this.expText = max - current;
            //最終的に到達するゲージの数値
            var toGauge = ((float)to - (float)start) / ((float)max - (float)start);

            var seq = DOTween.Sequence();

            //経験値ゲージ
            seq.Join(
                DOTween.To(
                    () => this.levelGauge.value,
                    x => this.levelGauge.value = x,
                    toGauge,
                    duration
                )
            );

            //次のレベルまでの残り経験値
            seq.Join(
                DOTween.To(
                    () => this.expText,
                    x => this.expText = x,
                    max - to,
                    duration
                )
            );

            seq.Play();

            yield return seq.WaitForCompletion();
        }

        public void EndTask()
        {
        }

        /// <summary>
        /// レベルのテキストを設定する
        /// </summary>
        public void SetLevelText(int level)
        {
            this.levelText.text = Localize.Get("home.quest_result.level", level);
        }

        /// <summary>
        /// 次のレベルまでの経験値テキストを設定する
        /// </summary>
        /// <param name="exp"></param>
        private void SetNextLevelExp(int exp)
        {
            this.nextLevelExp.text = string.Empty + exp;
            this.nextLevelExp.MakePixelPerfect();
            // The label is sized to its text first, so the anchor offset can use the printed
            // width. The offset is that width plus a 10-unit gap, and the heading label's anchors
            // are then refreshed to follow it.
            this.nextLevelExp.leftAnchor.absolute = -Mathf.RoundToInt(nextLevelExp.printedSize.x) - 10;
            this.nextLevelExpBase.ResetAndUpdateAnchors();
        }

        /// <summary>
        /// 実行ボタンの表示とコールバックを設定する
        /// </summary>
        public void SetExecuteButotn(bool active, System.Action callback = null)
        {
            this.executeButton.gameObject.SetActive(active);
            // The click callback is replaced each time, so calling with the default null also
            // clears any earlier handler.
            this.executeButton.onClick = callback;
        }

        public Sequence CreateShowGoldMedalSequence()
        {
            // The start state, transparent at double scale, is applied at once when the sequence
            // is built, before the returned sequence fades and shrinks the medal over 0.3 seconds.
            this.goldMedalContainer.alpha = 0.0f;
            this.goldMedalContainer.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
            var sequence = DOTween.Sequence();
            sequence.Append(DOTween.To(() => this.goldMedalContainer.alpha, x => this.goldMedalContainer.alpha = x, 1.0f, 0.3f).SetEase(Ease.OutQuad));
            sequence.Join(this.goldMedalContainer.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutQuad));
            return sequence;
        }

        /// <summary>
        /// 戦闘結果画面全体の機能の無効化
        /// </summary>
        public void Disable()
        {
            // Turning the panel off disables this whole result view; Enable turns the same panel
            // back on.
            this.panel.enabled = false;
        }

        /// <summary>
        /// 戦闘結果画面全体の機能の有効化
        /// </summary>
        public void Enable()
        {
            this.panel.enabled = true;
        }
    }
}
