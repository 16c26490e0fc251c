/*
 * Shows an ability before and after enhancement: the main effect name with its current and next
 * value, the sub effects in sorted slots, and a gauge. The first SetView sorts and draws every sub
 * effect. Later calls go through SetNewSubAbility, which compares the new sorted list with the
 * stored one and records the slots of newly gained effects. The redraw skips those slots until
 * PlayGetSubAbilityAnimation draws them and runs a scale-and-fade coroutine on each. _currentInfo
 * and _currentSubEffects carry the previous state between calls.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Dalnomex;
using Network;
using UnityEngine;

namespace Home
{
    public class AbilityEnhanceWindowDetailObject : AbilityDetailBase
    {
        /// <summary>
        /// A newly gained slot starts at 1.5 times its scale and shrinks back while fading in. Its
        /// flash copy then grows to twice the scale while fading out. Each phase takes 0.6 seconds.
        /// </summary>
        const float START_SCALE = 1.5f;
        const float END_SCALE = 2.0f;
        const float FADE_IN_TIME = 0.6f;
        const float FADE_OUT_TIME = 0.6f;
        [SerializeField]
        // 基本能力名
        private UILabel _mainAbilityNameLabel;
        [SerializeField]
        // 基本能力効果名
        private UILabel _mainAbilityValueLabel;
        /// 基本能力効果（上昇）名
        [SerializeField]
        private UILabel _mainAbilityEnhanceValueLabel;

        [SerializeField]
        private GameObject _valueArrow;
        
        /// <summary>
        /// Null until the first SetView, which is why SetView draws everything that time and
        /// compares lists afterwards.
        /// </summary>
        private UserAbilityInfo _currentInfo;

        private List<AbilityEffectInfo> _currentSubEffects;

        /// <summary>
        /// Slot indexes waiting for the gain animation; null when none are pending.
        /// </summary>
        private List<int> _playGetSubAbilityAnimationIndex;

        protected override int IconDepth()
        {
            return 10;
        }

        /// <param name="info">強化のinfo</param>
        /// <param name="nextValue">強化後のvalue</param>
        public void SetView(UserAbilityInfo info, int nextValue)
        {
            base.SetView(info);
            InitSubAbilityAlpha();
            _mainAbilityNameLabel.text = Localize.Get(info.mainEffect.effectType.GetLocalizeBase());
            _mainAbilityValueLabel.text = Localize.Get(info.mainEffect.valueType.GetLocalizeBase(), info.mainEffect.value);
            _mainAbilityEnhanceValueLabel.text = Localize.Get(info.mainEffect.valueType.GetLocalizeBase(), nextValue);
            if (_currentInfo != null)
            {
                SetNewSubAbility(info);
            }
            else
            {
                // Sorted on a copy so info.subEffects keeps its own order; the subtraction sorts
                // by ascending GetSubEffectOrder.
                var subEffects = new List<AbilityEffectInfo>(info.subEffects);
                subEffects.Sort(delegate (AbilityEffectInfo a, AbilityEffectInfo b)
                {
                    return AbilityHelper.GetSubEffectOrder(a.effectType) - AbilityHelper.GetSubEffectOrder(b.effectType);
                });
                SetAndShowSubAbility(subEffects);
                _currentInfo = info;
                _currentSubEffects = subEffects;
            }

        }

        /// <summary>
        /// Shows the present state only: the current-value label and the arrow are hidden, and the
        /// current value goes into the enhance label in gray.
        /// </summary>
        public void SetCurrentView(UserAbilityInfo info)
        {
            base.SetCurrentView(info);
            _mainAbilityValueLabel.enabled = false;
            _valueArrow.SetActive(false);
            _mainAbilityNameLabel.text = Localize.Get(info.mainEffect.effectType.GetLocalizeBase());
            _mainAbilityEnhanceValueLabel.text = Localize.Get(info.mainEffect.valueType.GetLocalizeBase(),
                info.mainEffect.value);
            _mainAbilityEnhanceValueLabel.color = DalnomexLabelColor.COLOR_COMMON_GRAY;
        }

        /// <summary>
        /// Needs an earlier SetView, because _currentInfo and _currentSubEffects are read here.
        /// </summary>
        public void SetNewSubAbility(UserAbilityInfo newInfo)
        {
            // Slot indexes to animate are collected only when the count of sub effects grew;
            // otherwise the sorted new list is stored and redrawn.
            var subEffects = new List<AbilityEffectInfo>(newInfo.subEffects);
            subEffects.Sort(delegate (AbilityEffectInfo a, AbilityEffectInfo b)
            {
                return AbilityHelper.GetSubEffectOrder(a.effectType) - AbilityHelper.GetSubEffectOrder(b.effectType);
            });
            if (_currentInfo.subEffects.Count < newInfo.subEffects.Count)
            {
                _playGetSubAbilityAnimationIndex = new List<int>();
                FindNewSubEffect(subEffects);
                // Example: old sorted [A,B,C] and new sorted [A,X,B,C,Y] need two slots. The first
                // search stops at slot 1 (X against B) and records 1. The loop removes slot 1 to
                // give [A,B,C,Y], and the next search finds no mismatch in the first three and
                // records 3 for the extra Y. The mapping turns 3 into 4 because 1 <= 3, leaving
                // {1, 4}.
                while (_playGetSubAbilityAnimationIndex.Count !=
                       newInfo.subEffects.Count - _currentInfo.subEffects.Count) // 新しく増えた効果の数までしかループを抜けさせない
                {
                    var temp = new List<AbilityEffectInfo>(subEffects);
                    int count = 0;
                    foreach (var index in _playGetSubAbilityAnimationIndex)
                    {
                        // count rises with each removal, so index - count points into the shortened
                        // copy. With recorded indexes {1, 3} this removes temp[1] and then temp[2].
                        temp.RemoveAt(index - count); // 新規獲得枠は除く
                        count++;
                    }
                    FindNewSubEffect(temp);
                    // Indexes found in the shortened copy are mapped back to slots of the full list.
                    for (int n = count; n < _playGetSubAbilityAnimationIndex.Count; n++)
                    {
                        for (int k = 0; k < count; k++)
                        {
                            if (_playGetSubAbilityAnimationIndex[k] <= _playGetSubAbilityAnimationIndex[n])
                            {
                                _playGetSubAbilityAnimationIndex[n]++;
                            }
                        }
                    }
                }

                // Stored only after the search, because the search compares against the old list.
                // Recorded slots are skipped here and drawn later by PlayGetSubAbilityAnimation.
                _currentSubEffects = subEffects;
                for (int i = 0; i < _subAbilityWidget.Length; i++)
                {
                    if (!_playGetSubAbilityAnimationIndex.Contains(i) &&
                        i < _currentSubEffects.Count)
                    {
                        SetAndShowSubAbility(_currentSubEffects[i], i);
                    }
                }
            }
            else
            {
                // With no more sub effects than before, no slot is recorded here and the whole
                // sorted list is redrawn at once.
                _currentSubEffects = subEffects;
                SetAndShowSubAbility(_currentSubEffects);
            }

            _currentInfo = newInfo;
        }

        /// <summary>
        /// Inside the length of _currentSubEffects, records at most one index: the first slot whose
        /// type or value differs, and stops there. If none differs, every index past that length is
        /// recorded. Indexes are positions in the list passed in, not in the full list.
        /// </summary>
        private void FindNewSubEffect(List<AbilityEffectInfo> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (i < _currentSubEffects.Count)
                {
                    if (list[i].effectType != _currentSubEffects[i].effectType ||
                        list[i].value != _currentSubEffects[i].value)
                    {
                        _playGetSubAbilityAnimationIndex.Add(i);
                        break;
                    }
                }
                else
                {
                    _playGetSubAbilityAnimationIndex.Add(i);
                }
            }
        }

        /// <summary>
        /// Draws each recorded slot from _currentSubEffects and starts its animation. The list is
        /// then set to null, so a second call does nothing until SetNewSubAbility records new
        /// slots.
        /// </summary>
        public void PlayGetSubAbilityAnimation()
        {
            if (_playGetSubAbilityAnimationIndex == null ||
                _playGetSubAbilityAnimationIndex.Count == 0)
            {
                return;
            }

            for (int i = 0; i < _playGetSubAbilityAnimationIndex.Count; i++)
            {
                SetSubAbility(_currentSubEffects[_playGetSubAbilityAnimationIndex[i]], _playGetSubAbilityAnimationIndex[i]);
                StartCoroutine(SubAbilityAnimation(_playGetSubAbilityAnimationIndex[i]));
            }

            _playGetSubAbilityAnimationIndex = null;
        }

        /// <summary>
        /// Plays the sound every 0.1 seconds with no end condition; the caller must stop it with
        /// StopCoroutine, as PlayGaugeAnimation does on completion.
        /// </summary>
        private IEnumerator PlayLoopSE(string name, int layer)
        {
            while (true)
            {
                SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, name, layer);
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Fills the gauge to full when isMax, otherwise by one step of _gaugeScale (a value of 0.4
        /// with a scale of 0.25 targets 0.65). The gauge sound loops until the tween completes,
        /// then onEnd is called if given.
        /// </summary>
        public void PlayGaugeAnimation(bool isMax, System.Action onEnd)
        {
            float targetValue = isMax
                ? 1f
                : _gauge.value + _gaugeScale;
            var seSeq =
                StartCoroutine(PlayLoopSE(DalnomexResourceDefine.SE.Common.GAUGE, 13));
            DalnomexCommonAnimation.GaugeAnim(_gauge, 1, targetValue, null, false)
                .OnComplete(() =>
                {
                    StopCoroutine(seSeq);
                    if (onEnd != null)
                    {
                        onEnd();
                    }
                })
                .Play();
        }

        /// <summary>
        /// Shrinks the slot from 1.5 times its scale back to it while fading in. It then lays a
        /// copy over the slot, one depth higher, that grows and fades out, and destroys the copy
        /// after the second phase.
        /// </summary>
        private IEnumerator SubAbilityAnimation(int index)
        {
            var widget = _subAbilityWidget[index];
            var baseScale = widget.transform.localScale;
            widget.transform.localScale = baseScale * START_SCALE;
            widget.alpha = 0.0f;

            widget.transform.DOScale(baseScale, FADE_IN_TIME).SetEase(Ease.InCirc);
            DOTween.To(() => 0.0f, x => widget.alpha = x, 1.0f, FADE_IN_TIME).SetEase(Ease.InCirc);
            yield return new WaitForSeconds(FADE_IN_TIME);
            var copy = Instantiate(widget);
            AddChildWithLocalTransform(copy.gameObject, widget.gameObject);
            copy.transform.localPosition = Vector3.zero;
            copy.depth = widget.depth + 1;
            copy.transform.DOScale(baseScale * END_SCALE, FADE_OUT_TIME).SetEase(Ease.OutExpo);
            DOTween.To(() => 1.0f, x => copy.alpha = x, 0.0f, FADE_OUT_TIME).SetEase(Ease.OutExpo);
            yield return new WaitForSeconds(FADE_OUT_TIME);
            Destroy(copy.gameObject);
        }
    }
}
