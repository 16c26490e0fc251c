/*
 * Shows one training character's intimacy level, gauge and remaining training time, and plays the
 * effects shown when training ends. SetData fills the level and gauge from the user's character
 * data. SetRemaind then starts a coroutine that redraws the countdown each frame until the time
 * reaches zero, and at zero hides the intimacy widgets and starts the character's finish effect.
 * TrainingFinished spawns timed Spine effects and animates the gauge from the before intimacy to
 * the after intimacy, repeating a gauge sound while the tween runs. Every spawned effect is
 * tracked in one list, so OnDisable and Reset can destroy them all; OnDisable also stops the sound
 * loop.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Spine.Unity;
using TalsaRa;
using Network;

namespace Home.Training
{
    public class ImtimacyView : MonoBehaviourExtend
    {
        public const int GAUGE_SE_LAYER = 13;
        #region インスペクタ参照変数
        [SerializeField]
        private UILabel _intimacyLevel;
        [SerializeField]
        private UIProgressBar _intimacyGauge;
        [SerializeField]
        private GameObject _hart;
        [SerializeField]
        private SkeletonAnimation _completeLightPref;
        [SerializeField]
        private SkeletonAnimation _completeHeartPref;
        [SerializeField]
        private SkeletonAnimation _completeLevelupPref;
        [SerializeField]
        private UIWidget _remaindRoot;
        [SerializeField]
        private UILabel _remaindTime;
        [SerializeField]
        private CheerItemDropScreen _hoverScreen;
        #endregion

        #region プロパティ
        public string characterId { get; private set; }
        #endregion

        #region プライベート変数
        /// <summary>
        /// Local position used by MoveCenter; _start holds the position read in Start, which
        /// MoveStartPosition and Reset restore.
        /// </summary>
        private Vector3 _center = new Vector3(200, 40, 0);
        private Vector3 _start = Vector3.zero;
        /// <summary>
        /// Holds each effect instance made by PlayAnimation, so DestroyAnimationAll can remove it
        /// before its own timer runs out.
        /// </summary>
        private List<SkeletonAnimation> _animList = new List<SkeletonAnimation>();
        private Coroutine _seCoroutine;
        private Coroutine _remaindCoroutine;
        /// <summary>
        /// Ends the RemaindUpdate loop once the remaining time reaches zero; SetRemaind clears it
        /// so a new loop can run.
        /// </summary>
        private bool _isFinished;
        private UIWidget _widget;
        #endregion

        #region プロパティ
        public UIWidget widget {
            get {
                // The widget is fetched on first access and cached in _widget; alpha reads and
                // writes through it.
                return _widget ?? (_widget = WeakAddComponent<UIWidget>(this));
            }
        }
        public float alpha {
            get { return widget.alpha; }
            set { widget.alpha = value; }
        }
        #endregion
        
        #region ライフサイクル
        private void Start()
        {
            // Records the layout position that MoveStartPosition and Reset return to.
            _start = transform.localPosition;
            _remaindTime.text = string.Empty;
            _hoverScreen.Initialize(transform);
            _isFinished = false;
        }

        private void OnDisable()
        { 
            // Stops the repeating gauge sound and destroys every tracked effect, so nothing keeps
            // playing for a hidden view.
            StopLoopSE();
            DestroyAnimationAll();
        }
        #endregion

        // パブリック
        #region パブリック関数.
        /// <summary>
        /// キャラクターIDを設定.
        /// </summary>
        /// <param name="characterId">Character identifier.</param>
        public void SetData(string characterId)
        {
            this.characterId = characterId;
            Debug.Log("親密度ゲージ SetData " + name);

            // ユーザーデータに登録されたキャラをベース
            UserCharacterInfo userCharacterInfo = DalnomexDataManager.GetUser().GetUserCharacter(characterId);

            // UIの反映
            this._intimacyLevel.text = Level(userCharacterInfo?.intimacy);
            // A missing user character or intimacy leaves the gauge empty; Level shows Lv.1 in the
            // same case.
            _intimacyGauge.value = userCharacterInfo?.intimacy?.progress ?? 0f;
            IntimacyActive(true);
            // IntimacyActive(true) also showed the countdown root, so it is hidden again until
            // SetRemaind shows it; the drop collider is turned off too.
            _remaindRoot.gameObject.SetActive(false);
            SetEnableCheerItemDrop(false);
            
            var character = TrainingCharacterManager.Instance.Get(characterId);
            if (character != null)
            {
                // Clears a finish effect left on the character by a countdown that reached zero.
                character.StopFinishEffect();
            }
        }

        public void SetRemaind(TrainingStatus status)
        {
            Debug.Log(TrainingHelper.Message("親密度ゲージ更新開始 _finisheAnimPlayd=" + _isFinished));
            // Reset before starting so the new countdown loop runs; an earlier RemaindUpdate still
            // running is stopped first so only one countdown updates this view.
            if (_remaindCoroutine != null)
            {
                StopCoroutine(_remaindCoroutine);
                _remaindCoroutine = null;
            }
            _isFinished = false;
            _remaindCoroutine = StartCoroutine(RemaindUpdate(status));
        }

        IEnumerator RemaindUpdate(TrainingStatus status)
        {
            _remaindRoot.gameObject.SetActive(true);
            while (_isFinished == false)
            {
                // Because the wait comes first, the first label update happens at the end of the
                // current frame; the remaining time is read again from status on every pass.
                yield return new WaitForEndOfFrame();

                var localDate = TimeUtility.ConvertUnixToUTC(status.GetRemainingTime());
                // The remaining time is turned into a date, and only its time of day is printed,
                // so a duration of a day or more wraps around in this label.
                _remaindTime.text = localDate.ToString("HH:mm:ss");
                if (status.GetRemainingTime() == 0)
                {
                    // At zero, the level, gauge, countdown and heart are hidden, the character
                    // starts its finish effect, and the loop ends.
                    IntimacyActive(false);

                    var character = TrainingCharacterManager.Instance.Get(characterId);
                    if (character != null)
                    {
                        character.StartFinisheEffect();
                    }

                    _isFinished = true;
                }
            }
        }

        public void MoveStartPosition()
        {
            transform.localPosition = _start;
        }

        public void MoveCenter()
        {
            transform.localPosition = _center;
        }
        #endregion

        #region パブリック関数.
        private void PlayAnimation(SkeletonAnimation pref, Vector3 pos, float existTime, int depth = -1)
        {
            var anim = Instantiate(pref);
            _animList.Add(anim);
            // Only a positive depth overrides the renderer depth; the default -1 and 0 keep the
            // prefab's depth.
            if (depth > 0)
            {
                var renderer = anim.GetComponent<UIUnityRenderer>();
                renderer.depth = depth;
            }
            anim.transform.SetParent(this.transform);
            // The effect starts at zero scale. With a non-negative existTime it grows to 100 in
            // 0.1 seconds and is destroyed after existTime seconds; with a negative existTime it
            // stays at zero scale until DestroyAnimationAll.
            anim.transform.localScale = Vector3.zero;
            anim.transform.localPosition = pos;
            anim.gameObject.SetActive(true);
            anim.AnimationName = "animation";
            if (existTime >= 0f)
            {
                DOTween.To(
                        () => anim.transform.localScale,
                        (v) => anim.transform.localScale = v,
                        new Vector3(100, 100, 100),
                        0.1f);
                this.StartCoroutine(TrainingCharacterManager.Instance.ActionCallback(new WaitForSeconds(existTime), () =>
                    {
                        DestroyAnimation(anim);
                    }));
            }
        }

        private void DestroyAnimation(SkeletonAnimation anim)
        {
            // The instance may already be gone if DestroyAnimationAll ran first; Unity's null
            // check also covers destroyed objects.
            if (anim == null) {
                return;
            }
            _animList.Remove(anim);
            Destroy(anim.gameObject);
        }

        private void DestroyAnimationAll()
        {
            foreach (var anim in _animList)
            {
                if (anim != null)
                {
                    Destroy(anim.gameObject);
                }
            }
            // Destroy takes effect later in the frame, so the list is cleared here to drop the
            // references at once.
            _animList.Clear();
        }

        private void IntimacyActive(bool active)
        {
            this._intimacyLevel.gameObject.SetActive(active);
            this._intimacyGauge.gameObject.SetActive(active);
            this._remaindRoot.gameObject.SetActive(active);
            _hart.SetActive(active);
        }

        /// <summary>
        /// トレーニング終了演出.
        /// </summary>
        /// <param name="Onfinished">終了コールバック(true:正常完了/false:スキップ終了</param>
        /// <param name="before">更新前情報</param>
        /// <param name="after">更新後情報</param>
        public IEnumerator TrainingFinished(System.Action<bool> Onfinished, UserCharacterIntimacyInfo before, UserCharacterIntimacyInfo after)
        {
            // エフェクト
            PlayAnimation(_completeHeartPref, new Vector3(60, -362, 0), 3.1f);
            // Both effects remove themselves: the heart after 3.1 seconds and the light after
            // 4.667 seconds.
            PlayAnimation(_completeLightPref, new Vector3(0, -400, 0), 4.667f);

            // ゲージアニメーション
            PlayIntimacyAndLevelupAnimation(before, after);

            // The callback is invoked with true after two seconds, whether or not the gauge tween
            // has finished.
            yield return new WaitForSeconds(2f);
            Onfinished(true);
        }

        private void PlayIntimacyAndLevelupAnimation(UserCharacterIntimacyInfo before, UserCharacterIntimacyInfo after) {
            // If exp did not change, there is no gauge tween and no sound loop.
            if (before.exp == after.exp)
            {
                return;
            }
            // levelupCount is the level difference, plus one when after.exp is below after.max.
            // For example, going from level 3 to level 5 gives 3 when below max and 2 at max.
            var levelupCount = (after.exp < after.max) ? (after.level - before.level + 1) : (after.level- before.level);
            int currentLevel = before.level;
            var seq = DalnomexCommonAnimation.GaugeAnim(_intimacyGauge, levelupCount, after.progress, (int count) =>
            {
                // Levelupエフェクト表示
                PlayAnimation(_completeLevelupPref, new Vector3(0, -440, 0), 2f, count);
                // Each callback raises the shown level by one, counting up from before.level, and
                // plays a 2-second level-up effect that uses count as its depth when count is
                // positive.
                currentLevel++;
                this._intimacyLevel.text = "Lv." + currentLevel;
            },
            (!(after.progress == 1f)));
            seq.OnComplete(() =>
            {
                StopLoopSE();
            });
            // The sound loop starts before the tween plays. The sequence's OnComplete stops it, or
            // OnDisable does if the view is hidden first.
            _seCoroutine = StartCoroutine(PlayLoopSE(DalnomexResourceDefine.SE.Common.GAUGE ,GAUGE_SE_LAYER));
            seq.Play();
        }

        private string Level(UserCharacterIntimacyInfo intimacy)
        {
            return "Lv." + (intimacy?.level.ToString() ?? "1");
        }

        public void Reset()
        {
            transform.localPosition = _start;
            // Moves the view back to its Start position and destroys all effects, but leaves the
            // sound loop and the countdown running.
            DestroyAnimationAll();
        }
        #endregion

        #region プライベート関数
        private IEnumerator PlayLoopSE(string name, int layer)
        {
            while (true)
            {
                // Plays the sound every 0.1 seconds until StopLoopSE stops this coroutine.
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, name, layer);
                yield return new WaitForSeconds(0.1f);
            }
        }

        private void StopLoopSE() {
            if (_seCoroutine != null)
            {
                StopCoroutine(_seCoroutine);
                _seCoroutine = null;
            }
        }

        #endregion

        /// <summary>
        /// _hoverScreenの(Collider)のActiveを切り替えます.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void SetEnableCheerItemDrop(bool enable)
        {
            // Turning the whole hover screen object on or off also turns its collider on or off.
            _hoverScreen.gameObject.SetActive(enable);
        }
    }
}
