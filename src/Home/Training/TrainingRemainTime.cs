/*
 * Shows a training's remaining time and hides itself by moving off-screen, going back to the
 * position recorded in Awake when shown.
 */
namespace Home.Training
{
    using TalsaRa;
    using UnityEngine;

    public class TrainingRemainTime : MonoBehaviour
    {
        [SerializeField]
        private UILabel _remaindTimeTitleLabel;
        [SerializeField]
        private UILabel _remaindTimeLabel;
        private Vector3 _orginalPosition;

        private void Awake()
        {
            this._orginalPosition = base.transform.localPosition;
        }

        public void UpdateUI(TrainingStatus status)
        {
            // The formatted time is written into the title label.
            this._remaindTimeTitleLabel.text = this.GetRemaindTime(status);
        }

        public void ShowUI()
        {
            base.gameObject.transform.localPosition = this._orginalPosition;
        }

        public void HideUI()
        {
            float num = 500f;
            // Hiding sets the position to (500, 0, 0) whatever the original position was; ShowUI
            // restores the position from Awake.
            base.gameObject.transform.localPosition = new Vector3(0f + num, 0f, 0f);
        }

        private string GetRemaindTime(TrainingStatus status)
        {
            // The remaining time is converted through ConvertUnixToUTC and formatted as HH:mm:ss.
            // Only the hour, minute and second fields are shown, so any day part is dropped.
            return TimeUtility.ConvertUnixToUTC(status.GetRemainingTime(false)).ToString("HH:mm:ss");
        }
    }
}
