/*
 * Shows a big boss's HP stocks as a grid of step sprites. Initialize creates one sprite per
 * maximum stock under the grid and appends to the list without clearing earlier entries.
 * UpdateModeStep then marks the first remainCount sprites active and the rest inactive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class BattleUIBigBossModeStep : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField]
        protected DalnomexUIGrid _root;
        [SerializeField]
        protected UISprite _stepPrefab;

        protected List<UISprite> _modeSteps = new List<UISprite>();

        protected readonly string ACTIVE_STEP_SPRITE = "ico_hp_turn_active";
        protected readonly string INACTIVE_STEP_SPRITE = "ico_hp_turn_inactive";

        public void Initialize(BattleCharacterInfo info)
        {
            // Without big-boss info no sprites are created, so later UpdateModeStep calls loop
            // over an empty list.
            if (info == null || info.bigBossInfo == null)
            {
                return;
            }
            int stepCount = info.bigBossInfo.GetMaxHpStock();
            for (int i = 0; i < stepCount; i++)
            {
                UISprite step = Instantiate(_stepPrefab);
                step.spriteName = ACTIVE_STEP_SPRITE;
                _root.AddChild(step.transform);
                _modeSteps.Add(step);
                step.transform.localScale = Vector3.one;
            }

            UpdateModeStep(info.bigBossInfo.GetRemainHpStock(), info.bigBossInfo.GetMaxHpStock());
        }

        public void UpdateModeStep(int remainCount, int modeCount)
        {
            for (int i = 0; i < _modeSteps.Count; i++)
            {
                // Only the list size bounds the loop, and modeCount is not read. With 3 steps,
                // remainCount 1 gives active, inactive, inactive. A remainCount of 0 or less makes
                // every step inactive.
                _modeSteps[i].spriteName = (i >= remainCount) ? INACTIVE_STEP_SPRITE : ACTIVE_STEP_SPRITE;
            }
        }
    }
}
