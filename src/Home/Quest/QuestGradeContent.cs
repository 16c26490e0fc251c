/*
 * Builds and animates the quest-result grade panel: score, maximum boss damage, command count,
 * optional no-support bonus, best-score arrow, grade sprite, and a RankGetSpine with grade rewards
 * in some cases. Create instantiates the prefab from Resources under a parent. SetParam fills the
 * panel, hides the parts that appear later and resets the score to 0. The startAnimation coroutine
 * then reveals those parts in order, using _info and the flags that SetParam set, so it must run
 * after SetParam.
 */
using Network;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Home.Quest;
using UnityEngine;
using TalsaRa;

namespace Home.Quest
{
    public class QuestGradeContent : MonoBehaviourExtend
    {
        [SerializeField]
        private UIWidget _container = null;
        /// <summary>ユーザグレード</summary>
        [SerializeField]
        private UISprite _userGrade = null;
        /// <summary>ステージスコア</summary>
        [SerializeField]
        private UILabel _stageScore = null;
        /// <summary>ベストスコア更新の矢印</summary>
        [SerializeField]
        private UISprite _arrow = null;
        /// <summary>スコアのコンテナ</summary>
        [SerializeField]
        private UIWidget _totalContainer = null;
        [SerializeField]
        private DalnomexLabelColor _scoreColor = null;
        /// <summary>最大与ダメ</summary>
        [SerializeField]
        private UILabel _maxDamage = null;
        /// <summary>支援不在ボックス</summary>
        [SerializeField]
        private UIWidget _noSupportBox = null;
        /// <summary>支援不在値</summary>
        [SerializeField]
        private UILabel _noSupportValue = null;
        /// <summary>使用コマンド数</summary>
        [SerializeField]
        private UILabel _commandCnt = null;
        [SerializeField]
        UILabel _continueMessage = null;


        /// <summary>
        /// Stored by SetParam and read by startAnimation.
        /// </summary>
        Network.QuestEndInfo _info = null;
        private int _tmpDamagePoint = 0;
        /// <summary>
        /// Setting this also writes the comma-formatted value into the label.
        /// </summary>
        private int damagePoint {
            get {
                return _tmpDamagePoint;
            }

            set {
                _tmpDamagePoint = value;
                _maxDamage.text = TalsaRa.Utility.ConvertCommaNumberString(value);
            }

        }

        private int _tmpStageScore = 0;

        /// <summary>
        /// Setting this writes the localized, comma-formatted score label, so a tween on it updates
        /// the text every frame.
        /// </summary>
        private int stageScore {
            get {
                return _tmpStageScore;
            }

            set {
                _tmpStageScore = value;
                _stageScore.text = Localize.Get("home.bigboss.result_popup.point",TalsaRa.Utility.ConvertCommaNumberString(value));
            }

        }

        /// <summary>支援不在ボーナス値</summary>
        float _noSupportBonus = 0.0f;
        /// <summary>ベストスコアかどうか</summary>
        bool _isBestScore = false;
        /// <summary>グレードスパイン</summary>
        RankGetSpine _gradeSpine = null;

        /// <summary>クエスト結果GradeContent生成</summary>
        /// <param name="parent">親</param>
        static public QuestGradeContent Create(GameObject parent)
        {
            // Loads the prefab from Resources, instantiates it, and moves it under parent on the
            // parent's layer.
            var prefab = Resources.Load<QuestGradeContent>("Prefabs/Window/Quest/QuestGradeContent");
            var obj = Instantiate(prefab);
            obj.MoveParentWithLocalTransform(parent);
            obj.SetLayer(parent.layer);
            return obj;
        }

        /// <summary>設定</summary>
        /// <param name="info">Info</param>
        /// <param name="isTower">タワーステージ化どうか</param>
        public void SetParam(QuestEndInfo info, bool isTower = false)
        {
            _info = info;
            // 一旦非表示
            _userGrade.spriteName = GameEnumExtend.GetSpriteName(info.grade);
            // The grade sprite is assigned now but stays hidden until the end of startAnimation.
            _userGrade.gameObject.SetActive(false);

            // The final score is written first so printedSize measures the full text. The
            // container is then that width plus 220, rounded up; for example, 180.4 becomes 401.
            stageScore = info.score;
            var area = _stageScore.printedSize;
            _totalContainer.width = Mathf.CeilToInt(area.x + 220f);

            // A best score is marked only when isTower is true and the score is strictly above the
            // stored best; an equal score is not marked.
            if (info.score > info.bestScore.score && isTower != false)
            {
                // 今回取ったSコア
                _scoreColor.UpdateColorType(DalnomexLabelColor.ColorType.STRONG_BLUE_NUM);
                _isBestScore = true;
            }
            else {
                _scoreColor.UpdateColorType(DalnomexLabelColor.ColorType.NORMAL_GRAY_NUM);
                _isBestScore = false;
            }
            
            _arrow.gameObject.SetActive(false);

            // Reset to 0 after the width was measured, so startAnimation can count up from zero.
            stageScore = 0;
            damagePoint = info.maxBossDamage;
            _commandCnt.text = TalsaRa.Utility.ConvertCommaNumberString(info.playerCommandCount);
            if (_noSupportBox != null)
            {
                var stageData = DalnomexDataManager.GetMaster().GetStageInfo(info.preData.stageId);
                _noSupportBonus = stageData.area.noSupportBonus;
                // The bonus is shown only when the area bonus is above 1, the stage allows the
                // bonus and no supporter was used. The container is 306 high with the box and 254
                // without it, and in the second case the bonus is forced to 1 so startAnimation
                // skips the reveal.
                if (_noSupportBonus > 1 && stageData.hasNoSupportBonus && info.supporter == null)
                {
                    _noSupportBox.gameObject.SetActive(true);
                    _container.height = 92 + 214;
                    _noSupportValue.text = Localize.Get("home.quest_result.no_support_bonus.value", _noSupportBonus);
                }
                else {
                    _noSupportBox.gameObject.SetActive(false);
                    _container.height = 40 + 214;
                    _noSupportBonus = 1;
                }
                // The bonus value label stays hidden until startAnimation reveals it.
                _noSupportValue.gameObject.SetActive(false);
            }

            // The spine is created only when the stored best grade compares greater than this
            // run's grade. If several reward entries match the grade, the last one wins, and
            // SetRewards is called only when gradeRewards is not null.
            if (_info.bestScore.grade > _info.grade)
            {
                // グレードスパイン生成
                _gradeSpine = RankGetSpine.Create(gameObject);
                List<RewardInfo> rewardList = null;
                if (_info.gradeRewards != null) {
                    // 処理だけだがとりあえずループを掛けて検索
                    for (int i = 0; i < _info.gradeRewards.Count; i++)
                    {
                        if (_info.gradeRewards[i].grade == _info.grade)
                        {
                            rewardList = _info.gradeRewards[i].rewardList;
                        }
                    }

                    _gradeSpine.SetRewards(rewardList);
                }
            }

            // With no continues, the message is hidden and the container sits at the origin;
            // otherwise the container is raised to y 40.
            if (_info.continueCount == 0)
            {
                if (_continueMessage != null)
                {
                    _continueMessage.gameObject.SetActive(false);
                }

                _container.transform.localPosition = Vector3.zero;
            }
            else {

                var pos = _container.transform.localPosition;
                pos.y = 40f;
                _container.transform.localPosition = pos;
            }
        }
        /// <summary>クエスト終了Contentアニメーション開始</summary>
        public IEnumerator startAnimation()
        {
            // Sequence: wait 0.3s, show the bonus and wait 0.5s, count the score up over 0.5s,
            // show the arrow after 0.2s, play the grade spine, wait 0.3s, pop the grade, then wait
            // 0.3s.
            yield return new WaitForSeconds(0.3f);
            // Only when SetParam kept a bonus above 1; if the box is missing, the value stays at
            // its initial 0 and this step is skipped.
            if (_noSupportBonus > 1)
            {
                _noSupportValue.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.5f);
            }

            // スコアカウントUpアニメ再生
            var seq = DOTween.Sequence();
            // Tweens from the current value, which SetParam left at 0, up to the final score with
            // an OutQuad ease.
            seq.Append(DOTween.To(() => stageScore, x => stageScore = x, _info.score, 0.5f)
                .SetEase(Ease.OutQuad));
            yield return seq.Play().WaitForCompletion();

            if (_isBestScore)
            {
                yield return new WaitForSeconds(0.2f);
                _arrow.gameObject.SetActive(true);
            }

            if (_gradeSpine != null)
            {

                // Waits for the spine's own coroutine to finish before the grade sprite appears.
                yield return StartCoroutine(_gradeSpine.StartAnimation(_info.grade));
            }

            yield return new WaitForSeconds(0.3f);
            // グレード表示
            _userGrade.gameObject.SetActive(true);
            // Starts at 1.2x, grows to 1.5x over 0.2s, then shrinks to 1x over 0.4s.
            _userGrade.transform.localScale = Vector3.one * 1.2f;
            // グレードアニメ再生
            seq = DOTween.Sequence();

            seq.Append(_userGrade.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetEase(Ease.OutQuad)).
                Append(_userGrade.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.InQuart));
            yield return seq.Play().WaitForCompletion();

            yield return new WaitForSeconds(0.3f);
        }
    }
}
