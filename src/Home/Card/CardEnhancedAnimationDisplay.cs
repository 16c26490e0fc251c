/*
 * Plays the card enhancement result screen: a Spine effect with the card drawn inside it, then an
 * experience gauge that fills across each level gained, with stat and level labels and level-up
 * effects along the way. OnHomeEnableStartCoroutine builds the Spine object and card texture, and
 * SetupUI shows the card's state before enhancement. OnHomeEnableComplete then starts
 * EnhanceAnimation, which runs EnhanceExpAnimation and finally enables the next button. A touch
 * during the gauge sets isSkip and kills the running tween sequence, and the gauge loop then jumps
 * to the final state. OnHomeDisableComplete destroys the objects created for the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static DalnomexResourceDefine.SE;
using TalsaRa;
using DG.Tweening;
using Spine;
using Spine.Unity;

namespace Home.Card
{
    public class CardEnhancedAnimationDisplay : HomeDisplayBase
    {
        /// <summary>
        /// Card scale at a 960-pixel screen height; the applied scale grows in proportion to screen
        /// height.
        /// </summary>
        private const float CARD_BASE_SCALE = 2.5f;
        private readonly string SPINE_PREFAB_PATH = "Prefabs/Spine/member_power_up";
        /// <summary>
        /// Voice asset name formats; {0} is filled with the card's characterId in
        /// EnhanceExpAnimation.
        /// </summary>
        private readonly string SUCCESS_VOICE = "vo_cmn_{0}_enhance-01";
        private readonly string GREAT_SUCCESS_VOICE = "vo_cmn_{0}_enhance-02";
        /// <summary>
        /// Layer passed to SoundManager.PlaySE for the looping gauge sound.
        /// </summary>
        private const int GAUGE_SE_LAYER = 13;

        [SerializeField]
        private UIPanel panel;

        [SerializeField]
        private SkeletonAnimation levelUpSpine;

        [SerializeField]
        private GameObject levelUpParent;

        [SerializeField]
        private UIWidget uiParent;

        [SerializeField]
        private UILabel healthBefore;

        [SerializeField]
        private UILabel healthAfter;

        [SerializeField]
        private UISprite healthArrow;

        [SerializeField]
        private UILabel attackBefore;

        [SerializeField]
        private UILabel attackAfter;

        [SerializeField]
        private UISprite attackArrow;

        [SerializeField]
        private UILabel defenseBefore;

        [SerializeField]
        private UILabel defenseAfter;

        [SerializeField]
        private UISprite defenseArrow;

        [SerializeField]
        private UILabel currentLevel;

        [SerializeField]
        private UILabel maxLevel;

        [SerializeField]
        private UILabel remainingExp;

        [SerializeField]
        private UILabel remainingExpAt;

        [SerializeField]
        private UIWidget levelGaugeContainer;

        [SerializeField]
        private UISprite levelGauge;

        [SerializeField]
        private DalnomexButtonBase nextButton;

        [SerializeField]
        private UISprite blackLayer;

        [SerializeField]
        private UIEventListener touchLayer;

        [SerializeField]
        private BoxCollider touchLayerCollider;

        [SerializeField]
        private List<UIWidget> changeColorWidgets;

        private CardTexture cardTexture;
        private SkeletonAnimation enhanceSpine;
        private GameObject spineParent;

		/// <summary>
		/// Tween sequence of the current gauge step; SkipAnimation kills it to end that step early.
		/// </summary>
		private Sequence seq;
        /// <summary>
        /// Copied from the parameter; selects the great_success or success animation and the
        /// matching voice.
        /// </summary>
        private bool isGreatSuccess;
        /// <summary>
        /// Set once the enhance animation has been chosen; PlaySE ignores Spine events until then.
        /// </summary>
        private bool isAnimation;

        /// <summary>
        /// Set by a touch on touchLayer and read after each gauge step to jump to the final values;
        /// cleared each time the display is enabled.
        /// </summary>
        private bool isSkip;

        //persist between function call
        private List<SkeletonAnimation> levelUpAnimations = new List<SkeletonAnimation>();

        private int _exp;

        /// <summary>
        /// Remaining experience to the next level; the setter also relays out remainingExp, so
        /// tweening this property updates the label on every frame.
        /// </summary>
        public int expTextValue
        {
            get
            {
                return _exp;
            }
            set
            {
                _exp = value;
                SetExp(value);
            }
        }

        #region implementation

        /// <summary>
        /// Wires the next button and the skip touch handler once; the display stays inactive until
        /// the scene manager switches to it.
        /// </summary>
        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.CARD_ENHANCE_ANIMATION);

            nextButton.onClick = OnClickNextButton;
            touchLayer.onClick += SkipAnimation;

            // 強化情報表示
            SetActive(false);
        }

        /// <summary>
        /// A missing or wrongly typed parameter sends the player back to the title scene. Both
        /// flags are cleared so values from an earlier run do not carry over.
        /// </summary>
        protected override System.Collections.IEnumerator OnHomeEnableStartCoroutine()
        {
            var param = (Parameter.parameter as CardEnhancedAnimationParameter);
            if (param == null)
            {
                Debug.LogWarning("Parameter Not Found: Card Enhance Animation");
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }

            this.isSkip = this.isAnimation = false;

            // スパイン生成
            enhanceSpine = Instantiate(Resources.Load<SkeletonAnimation>(SPINE_PREFAB_PATH));
            AddChildWithLocalTransform(enhanceSpine.gameObject);

            enhanceSpine.GetComponent<UIUnityRenderer>().depth = 2;
            spineParent = enhanceSpine.GetComponent<CardEnhanceAnimationCardTarget>().target;

            //きりぬき
            enhanceSpine.Skeleton.Slots.ForEach(slot =>
                {
                    // Slots whose name contains "/card" after the first character get their region
                    // attachment made fully transparent; the card seen there is the CardTexture
                    // created under spineParent.
                    if (slot.Data.Name.LastIndexOf("/card") > 0)
                    {
                        var attachment = slot.Attachment as Spine.RegionAttachment;
                        if (attachment != null)
                        {
                            attachment.A = 0f;
                        }
                    }
                });

            // Spine events drive the sound effects; see PlaySE.
            enhanceSpine.state.Event += PlaySE;
            // Kept inactive until EnhanceAnimation has set its animation.
            enhanceSpine.gameObject.SetActive(false);

            // カードを生成
            bool textureLoad = false;
            // The texture shows the card after enhancement; the coroutine waits for the load
            // callback whether it reports success or failure.
            cardTexture = CardTexture.Create(spineParent, param.after.masterCard, (bool success) =>
            {
                textureLoad = true;
            });
            yield return new WaitUntil(() => { return textureLoad; });

            // スケールの設定
            float scale = TalsaRa.ScreenManager.ScreenSize.y / 960.0f * CARD_BASE_SCALE;
            cardTexture.transform.localScale = new Vector3(scale, scale, 1.0f);

            // 回転
            cardTexture.transform.Rotate(new Vector3(0.0f, 0.0f, - spineParent.transform.eulerAngles.z));

            cardTexture.EnableUI(false);
            cardTexture.gameObject.SetActive(false);

            // 透過
            panel.alpha = 1f;

            this.isGreatSuccess = param.isSuccessGreat;

            // Labels start from the card before enhancement; the gauge animation moves them to the
            // after state.
            SetupUI(param.before);
        }

        protected override void OnHomeEnableComplete()
        {
            var param = (Parameter.parameter as CardEnhancedAnimationParameter);
            StartCoroutine(EnhanceAnimation(param.before, param.after));
            missionHelper.ShowCompleteNotification();
        }

        protected override void OnHomeDisableComplete()
        {
            // Level-up effects may already have destroyed themselves after completing, so
            // destroyed entries are skipped before the list is cleared.
            if (levelUpAnimations.Count > 0)
            {
                levelUpAnimations.ForEach(sa =>
                    {
                        if (sa != null)
                        {
                            Destroy(sa.gameObject);
                        }
                    });
                levelUpAnimations.Clear();
            }

            if (cardTexture != null)
            {
                Destroy(cardTexture.gameObject);
            }

            // Destroyed without a null check, so this relies on the enable coroutine having
            // created it.
            Destroy(enhanceSpine.gameObject);
            enhanceSpine = null;
        }

        /// <summary>
        /// Shows the pre-enhancement state: stats at the current level with the after labels and
        /// arrows hidden, remaining experience, the level, and the gauge filled to the earned part
        /// of the level's range. Example: range 100 to 200 with exp 150 fills it to 0.5. The UI
        /// starts transparent behind an opaque black layer, with the next button dimmed and
        /// untouchable.
        /// </summary>
        private void SetupUI(Network.UserCardInfo userCard)
        {
            changeColorWidgets.ForEach(w =>
                {
                    w.color = GameDefine.ATTRIBUTE_COLOR[userCard.masterCard.attribute];
                });

            healthAfter.enabled = attackAfter.enabled = defenseAfter.enabled = false;
            healthArrow.enabled = attackArrow.enabled = defenseArrow.enabled = false;

            var param = userCard.GetParameter(false/*現在のLvで取得したい*/);
            healthBefore.text = string.Empty + param.health;
            attackBefore.text = string.Empty + param.attack;
            defenseBefore.text = string.Empty + param.defense;

            var minMax = CardExpDefine.GetLevelMinMax(userCard.masterCard, userCard.level);

            remainingExp.text = string.Empty + (minMax.Item2 - userCard.exp);
            SetLevel(userCard.level, userCard.GetCurrentMaxLevel());
            levelGauge.rightAnchor.absolute = CalcLevelGaugeAbsolute((float)(userCard.exp - minMax.Item1) / (float)(minMax.Item2 - minMax.Item1));

            // At the current max level the gauge is shown full and no experience remains.
            if (userCard.level == userCard.GetCurrentMaxLevel())
            {
                levelGauge.rightAnchor.absolute = 0;
                expTextValue = 0;
            }

            nextButton.widget.alpha = 0.3f;
            nextButton.enabledCollider = false;

            blackLayer.enabled = true;
            blackLayer.alpha = 1f;

            uiParent.alpha = 0f;
            touchLayerCollider.enabled = false;
        }

        /// <summary>
        /// Spawns one level-up effect, then shows the stats and level for the new level. Depth is
        /// level + 5, so a higher level draws above an earlier effect still playing. Each effect
        /// destroys itself destroyDuration seconds after its animation completes, and is also kept
        /// in levelUpAnimations for cleanup on disable.
        /// </summary>
        private void LevelUp(Network.UserCardInfo userCard, int level, float destroyDuration)
        {
            // レベル上がったよ、演出出すよ
            var lvup = Instantiate(levelUpSpine);

            var ren = lvup.GetComponent<UIUnityRenderer>();
            ren.depth = level + 5;
            AddChildWithLocalTransform(lvup.gameObject, levelUpParent);
            lvup.transform.localPosition = levelUpParent.transform.localPosition;

            lvup.state.Complete += (Spine.AnimationState state, int trackIndex, int loopCount) =>
            {
                Destroy(lvup.gameObject, destroyDuration);
            };
            lvup.state.SetAnimation(0, "animation", false);

            levelUpAnimations.Add(lvup);

            // カードパラメータアニメーション
            SetCardParameter(userCard, level);

            // レベル表記アニメーション
            SetLevel(level, userCard.GetCurrentMaxLevel());
        }

        /// <summary>
        /// After values come from the master card at the given level, not from the user card's
        /// current values.
        /// </summary>
        private void SetCardParameter(Network.UserCardInfo userCard, int level)
        {
            healthAfter.enabled = attackAfter.enabled = defenseAfter.enabled = true;
            healthArrow.enabled = attackArrow.enabled = defenseArrow.enabled = true;

            var param = userCard.masterCard.GetParameter(level);
            healthAfter.text = string.Empty + param.health;
            attackAfter.text = string.Empty + param.attack;
            defenseAfter.text = string.Empty + param.defense;
        }

        /// <summary>
        /// Sets the right anchor to the left anchor plus the printed width so the label's box fits
        /// its text, then re-resolves maxLevel's anchors after that size change.
        /// </summary>
        private void SetLevel(int current, int max)
        {
            currentLevel.text = Localize.Get("home.card_detail.level.other1", current);
            maxLevel.text = Localize.Get("home.card_detail.level.other2", max);

            currentLevel.MakePixelPerfect();
            currentLevel.rightAnchor.absolute = currentLevel.leftAnchor.absolute + (int)currentLevel.printedSize.x;
            maxLevel.ResetAndUpdateAnchors();
        }

        /// <summary>
        /// Keeps the right edge fixed and moves the left anchor by the printed width, so the number
        /// grows leftward, then refreshes remainingExpAt's anchors.
        /// </summary>
        private void SetExp(int exp)
        {
            remainingExp.text = string.Empty + exp;
            remainingExp.MakePixelPerfect();
            remainingExp.leftAnchor.absolute = remainingExp.rightAnchor.absolute - Mathf.RoundToInt(remainingExp.printedSize.x);
            remainingExpAt.ResetAndUpdateAnchors();
        }

        /// <summary>
        /// Timeline: 0.5 s pause, the black layer fades over 0.7 s, and after 0.05 s the Spine
        /// animation is chosen; one frame later the effect and card are shown. After 3 s the gauge
        /// animation runs to its end, then the skill window opens if any skill level changed and
        /// the next button becomes usable.
        /// </summary>
        private IEnumerator EnhanceAnimation(Network.UserCardInfo before, Network.UserCardInfo after)
        {
            yield return new WaitForSeconds(0.5f);

            // ブラックレイヤー消さないとスパインが見えないので見えないように隠すだけ
            DOTween.To(() => { return blackLayer.alpha; }, (float a) => { blackLayer.alpha = a; }, 0.0f, 0.7f);

            yield return new WaitForSeconds(0.05f);

            if (isGreatSuccess)
            {
                // アニメーション再生
                enhanceSpine.state.SetAnimation(0, "great_success", false);
            }
            else
            {
                // アニメーション再生
                enhanceSpine.state.SetAnimation(0, "success", false);
            }

            // From here on PlaySE reacts to Spine events.
            isAnimation = true;

            yield return null;

            enhanceSpine.gameObject.SetActive(true);
            cardTexture.gameObject.SetActive(true);

            // 経験値ゲージのアニメーション開始まで待機
            yield return new WaitForSeconds(3.0f);
            
            // 経験値ゲージランク進行
            yield return StartCoroutine(EnhanceExpAnimation(before, before.level, after.level, before.exp, after.exp));

			if(IsChangeSkillLevel(before, after))
			{
				var window = CardEnhanceAnimationSkillWindow.Create(gameObject, before, after);
				window.Open();
			}

			// 画面をタッチできるようにする
			touchLayerCollider.enabled = false;

            nextButton.widget.alpha = 1f;
            nextButton.enabledCollider = true;
        }

		/// <summary>
		/// True when any of the three skill levels differs between the two card states.
		/// </summary>
		private bool IsChangeSkillLevel(Network.UserCardInfo before, Network.UserCardInfo after)
		{
			if(before.skillLevels.skill1 != after.skillLevels.skill1)
			{
				return true;
			}

			if(before.skillLevels.skill2 != after.skillLevels.skill2)
			{
				return true;
			}

			if(before.skillLevels.skill3 != after.skillLevels.skill3)
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// Runs one gauge step per level from beforeLv to afterLv while the label counts down what
        /// is left in that level. Example, levels 3 to 5 below max: level 3 fills from beforeExp to
        /// its end in 0.5 s, then LevelUp to 4; level 4 restarts empty and fills fully, then
        /// LevelUp to 5 with a 2 s destroy delay; level 5 fills from empty to afterExp over 1.5 s
        /// with an ease-out.
        /// </summary>
        private IEnumerator EnhanceExpAnimation(Network.UserCardInfo card, int beforeLv, int afterLv, int beforeExp, int afterExp)
        {
            yield return DalnomexCommonAnimation.CommonTransition.FadeZoomIn(uiParent).Play().WaitForCompletion();
            if (isGreatSuccess)
            {
                TalsaRa.SoundManager.PlayAssetVoice(string.Format(GREAT_SUCCESS_VOICE, card.masterCard.characterId));
            }
            else
            {
                TalsaRa.SoundManager.PlayAssetVoice(string.Format(SUCCESS_VOICE, card.masterCard.characterId));
            }

            // Touch skipping becomes possible from here.
            touchLayerCollider.enabled = true;

            // The gauge sound repeats until the coroutine is stopped after the loop.
            var seCor = StartCoroutine(_PlayLoopSE(Common.GAUGE, GAUGE_SE_LAYER));

            for (int lv = beforeLv; lv <= afterLv; lv++)
            {
                // Ending at the max level shows a full gauge with nothing remaining, without
                // animating that level.
                if (lv == afterLv && afterLv == card.GetCurrentMaxLevel())
                {
                    levelGauge.rightAnchor.absolute = 0;
                    expTextValue = 0;
                    break;
                }

                var minMax = CardExpDefine.GetLevelMinMax(card.masterCard, lv);
                int last = minMax.Item2;
                int start = minMax.Item1;

                // Intermediate levels fill to their end and the last level stops at afterExp; only
                // the first level starts from beforeExp.
                int gaugeLast = (lv != afterLv) ? last : afterExp;
                int gaugeStart = (lv != beforeLv) ? start : beforeExp;

                float duration = 0.5f;
                var ease = Ease.Linear;
                if (lv == afterLv)
                {
                    duration = 1.5f;
                    ease = Ease.OutQuad;
                }

                expTextValue = last - gaugeStart;
                if (lv != beforeLv)
                {
                    levelGauge.rightAnchor.absolute = CalcLevelGaugeAbsolute(0.0f);
                }
                // Target fraction within the level's range, converted to an anchor offset.
                int toGauge = CalcLevelGaugeAbsolute((float)(gaugeLast - start) / (float)(last - start));

                seq = DOTween.Sequence();
                seq.Join(DOTween.To(() => { return levelGauge.rightAnchor.absolute; }, (int a) => { levelGauge.rightAnchor.absolute = a; }, toGauge, duration).SetEase(ease));
                seq.Join(DOTween.To(() => { return expTextValue; }, (int x) => { expTextValue = x; }, (last - gaugeLast), duration).SetEase(ease));
                // Returns when the sequence finishes or SkipAnimation kills it.
                yield return seq.Play().WaitForCompletion();

                // On skip the remaining levels are not animated: labels, gauge and remaining
                // experience jump straight to afterLv and afterExp.
                if (isSkip)
                {
                    if (beforeLv != afterLv)
                    {
                        SetCardParameter(card, afterLv);
                        SetLevel(afterLv, card.GetCurrentMaxLevel());
                    }

                    if (afterLv == card.GetCurrentMaxLevel())
                    {
                        levelGauge.rightAnchor.absolute = 0;
                        expTextValue = 0;
                    }
                    else
                    {
                        var minmax = CardExpDefine.GetLevelMinMax(card.masterCard, afterLv);

                        expTextValue = minmax.Item2 - afterExp;
                        levelGauge.rightAnchor.absolute = CalcLevelGaugeAbsolute((float)(afterExp - minmax.Item1) / (float)(minmax.Item2 - minmax.Item1));
                    }

                    break;
                }
                else
                {
                    if (lv != afterLv)
                    {
                        // The effect for the final level gained lingers 2 s after completing;
                        // earlier ones linger 0.4 s.
                        LevelUp(card, lv + 1, (lv != afterLv - 1) ? 0.4f : 2.0f);
                    }
                }
            }

            StopCoroutine(seCor);
        }

        /// <summary>
        /// Plays the sound every 0.1 s with no end of its own; the caller must stop it.
        /// </summary>
        private System.Collections.IEnumerator _PlayLoopSE(string name, int layer)
        {
            while (true)
            {
                TalsaRa.SoundManager.PlaySE(Common.GROUP_NAME, name, layer);
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Converts a fill fraction to the gauge's right-anchor offset: 0 is full, minus the
        /// container width is empty. Example with width 200: 0.25 gives round(0.75 × 200) = 150,
        /// returned as -150. The clamp keeps fractions outside 0 to 1 within that range.
        /// </summary>
        public int CalcLevelGaugeAbsolute(float amount)
        {
            int value = Mathf.RoundToInt((1.0f - amount) * levelGaugeContainer.width);
            return - Mathf.Clamp(value, 0, levelGaugeContainer.width);
        }

        /// <summary>
        /// Switches back to the enhance display, passing returnParameter.
        /// </summary>
        private void OnClickNextButton()
        {
            var param = Parameter.parameter as CardEnhancedAnimationParameter;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_ENHANCE, param.returnParameter);
        }

        /// <summary>
        /// Only sets the flag and ends the current gauge step; EnhanceExpAnimation applies the
        /// final values once that step returns.
        /// </summary>
        private void SkipAnimation(GameObject obj)
        {
            UnityEngine.Debug.Log("**********Skip Animation********");

            this.isSkip = true;

            if (seq != null)
            {
                seq.Kill();
                seq = null;
            }
        }

        /// <summary>
        /// Maps the two named Spine events to their sound effects; other events are ignored.
        /// </summary>
        private void PlaySE(Spine.AnimationState state, int trackIndex, Spine.Event e)
        {
            if (!this.isAnimation)
            {
                return;
            }

            if (e.Data.Name.Equals("se_cmn_powerup-02"))
            {
                TalsaRa.SoundManager.PlaySE(Common.GROUP_NAME, Common.POWERUP02);
            }
            else if (e.Data.Name.Equals("se_cmn_powerup-01"))
            {
                TalsaRa.SoundManager.PlaySE(Common.GROUP_NAME, Common.POWERUP01);
            }
        }

        #endregion implementation
    }
}
