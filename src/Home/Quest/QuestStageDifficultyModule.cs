/*
 * One difficulty tab that shows its status and reports taps. SetStatus switches the sprites,
 * labels, lock icon, mask and collider together and records the status. A tap runs callback with
 * this module, and isLock lets the callback tell locked tabs apart. Start puts each tab into
 * INACTIVE.
 */
using UnityEngine;

namespace Home.Quest
{
    public class QuestStageDifficultyModule : DalnomexButtonBase
    {
        [SerializeField]
        private GameEnum.Difficulty difficulty;

        [SerializeField]
        private GameObject root;

        [SerializeField]
        private UIWidget activeLabel;

        [SerializeField]
        private UIWidget inactiveLabel;

        [SerializeField]
        private UIWidget lockIcon;

        [SerializeField]
        private UIWidget activeSprite;

        [SerializeField]
        private UIWidget inactiveSprite;

        [SerializeField]
        private UIWidget mask;

        /// <summary>
        /// LOCK keeps the collider on, so taps on a locked tab still reach callback; the caller
        /// checks this to refuse them.
        /// </summary>
        public bool isLock
        {
            get { return currentStatus == QuestStageDifficultySwitcher.SwitcherStatus.LOCK; }
        }

        private QuestStageDifficultySwitcher.SwitcherStatus currentStatus;

        public System.Action<QuestStageDifficultyModule> callback;

        void Start()
        {
            SetStatus(QuestStageDifficultySwitcher.SwitcherStatus.INACTIVE);
        }

        /// <summary>
        /// With no callback set, the tap does nothing here.
        /// </summary>
        protected override void OnClickPreTask()
        {
            if (callback != null)
            {
                callback(this);
            }
        }

        public QuestStageDifficultySwitcher.SwitcherStatus GetStatus()
        {
            return currentStatus;
        }

        public GameEnum.Difficulty GetDifficulty()
        {
            return difficulty;
        }

        /// <summary>
        /// Toggles the root object, not this component's own object.
        /// </summary>
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /// <summary>
        /// ACTIVE turns the collider off, so the selected tab can't be tapped again. INACTIVE shows
        /// the inactive sprite with the collider on. LOCK adds the lock icon and mask on top of the
        /// inactive look. activeLabel is enabled and inactiveLabel disabled in all three. Any other
        /// value changes no widget but is still recorded.
        /// </summary>
        public void SetStatus(QuestStageDifficultySwitcher.SwitcherStatus status)
        {
            switch (status)
            {
                case QuestStageDifficultySwitcher.SwitcherStatus.ACTIVE:
                    {
                        activeSprite.enabled = activeLabel.enabled = true;
                        lockIcon.enabled = mask.enabled = inactiveSprite.enabled = inactiveLabel.enabled = false;

                        enabledCollider = false;
                    }
                    break;
                case QuestStageDifficultySwitcher.SwitcherStatus.INACTIVE:
                    {
                        enabledCollider = inactiveSprite.enabled = activeLabel.enabled = true;
                        lockIcon.enabled = mask.enabled = activeSprite.enabled = inactiveLabel.enabled = false;
                    }
                    break;
                case QuestStageDifficultySwitcher.SwitcherStatus.LOCK:
                    {
                        enabledCollider = lockIcon.enabled = mask.enabled = inactiveSprite.enabled = activeLabel.enabled = true;
                        activeSprite.enabled = inactiveLabel.enabled = false;
                    }
                    break;
            }

            currentStatus = status;
        }
    }
}
