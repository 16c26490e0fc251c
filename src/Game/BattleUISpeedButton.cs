/*
 * Cycles the battle speed through one step per sprite. A click reads the speed from BattleManager,
 * moves it up one and wraps past the last step back to 1, then saves it to local settings. It then
 * updates the sprites and the "xN" label and has BattleManager refresh its speed.
 */
using TalsaRa;
using UnityEngine;

namespace Game
{
    public class BattleUISpeedButton : DalnomexButtonBase
    {
        [SerializeField]
        private UISprite[] _speedSprites;

        [SerializeField]
        private UILabel _speedLabel;

        public void Initialize()
        {
            UpdateButton();
        }

        public void UpdateButton()
        {
            UpdateButton(MonoBehaviourExtendSingleton<BattleManager>.Instance.speedIndex);
        }

        public void UpdateButton(int currentSpeed)
        {
            // Speeds start at 1 and sprite indices at 0, so speed 2 enables only sprite 1.
            var index = currentSpeed - 1;

            for (var i = 0; i < _speedSprites.Length; i++)
            {
                _speedSprites[i].enabled = (i == index);
            }

            _speedLabel.text = string.Format("x{0}", currentSpeed);
        }

        protected override void OnClickPreTask()
        {
            base.OnClickPreTask();

            var speed = MonoBehaviourExtendSingleton<BattleManager>.Instance.speedIndex;
            // With 3 sprites, speed 3 wraps to 0 and becomes 1, and speed 1 becomes 2.
            if (speed >= _speedSprites.Length)
            {
                speed = 0;
            }
            speed++;

            // The setting is skipped when no local settings exist, but the label still changes.
            if (DalnomexDataManager.GetLocalSetting() != null)
            {
                DalnomexDataManager.GetLocalSetting().gameSpeed = speed;
                DalnomexDataManager.SaveLocalSetting();
            }

            UpdateButton(speed);

            // The refresh comes after the save and the label update.
            MonoBehaviourExtendSingleton<BattleManager>.Instance.RefreshBattleSpeed();
        }
    }
}
