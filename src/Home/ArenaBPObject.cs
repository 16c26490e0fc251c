/*
 * Shows the arena BP count and, while BP is below the user's maximum, a countdown to the next
 * recovery, re-reading user data from Update at intervals of CHECK_INTERVAL.
 */
using System;
using TalsaRa;
using UnityEngine;

namespace Home
{
	public class ArenaBPObject : BPObjectBase
	{
		private const float CHECK_INTERVAL = 1f;

		[SerializeField]
		private GameObject _time;

		[SerializeField]
		private UILabel _timeLabel;

		private float _checkTime;

		public bool TimeEnable { get; set; }

		public int BPCount { get; private set; }

		private void Update()
		{
			// Polling stops once BP reaches the maximum. _checkTime only advances while the timer
			// is shown, so with TimeEnable off the count is re-read every frame once the interval
			// has passed.
			if (this.BPCount < DalnomexDataManager.GetUser().maxBpCount && Time.time - this._checkTime > CHECK_INTERVAL)
			{
				this.UpdateBPCount();
				if (this.TimeEnable && this.BPCount < DalnomexDataManager.GetUser().maxBpCount)
				{
					this.UpdateTime();
					this._checkTime = Time.time;
				}
				else if (this._time.activeSelf)
				{
					this._time.SetActive(false);
				}
			}
		}

		private void UpdateBPCount()
		{
			this.BPCount = DalnomexDataManager.GetUser().bpCount;
			this.InitView(this.BPCount);
		}

		private void UpdateTime()
		{
			ulong bpRecoverRemainTime = DalnomexDataManager.GetUser().bpRecoverRemainTime;
			if (bpRecoverRemainTime > 0uL)
			{
				this._time.SetActive(true);
				DateTime dateTime = TimeUtility.ConvertUnixToUTC(bpRecoverRemainTime);
				// As a DateTime formatted HH:mm:ss, the remaining time shows only hours below 24.
				this._timeLabel.text = dateTime.ToString("HH:mm:ss");
			}
			else
			{
				this._time.SetActive(false);
			}
		}

		public void SetActive(bool active)
		{
			base.gameObject.SetActive(active);
		}
	}
}
