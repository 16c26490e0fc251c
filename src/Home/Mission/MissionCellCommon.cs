/*
 * Fills the upper part of a mission cell: the name, the progress, an optional countdown and the
 * label colours. A secret mission keeps its name hidden until its progress is complete. For daily
 * missions the countdown ends at the user's next date time. For other missions it ends at the
 * first time condition's end, when that end is positive. SetRemainingTime turns the chosen end
 * into text.
 */
using System;
using TalsaRa;
using GameEnum;
using Network;
using UnityEngine;

namespace Home.Mission {
	public class MissionCellCommon : MonoBehaviourExtend {
		[SerializeField] UILabel missionNameLabel;

		[SerializeField] UISprite clockIcon;
		[SerializeField] UILabel remainingTimeLabel;

		[SerializeField] UILabel progressTitleLabel;
		[SerializeField] UILabel progressValueLabel;
		[SerializeField] UIProgressBar _progressBar;

		public MissionCellCommon() : base() {
		}

		public void SetActive(bool active) {
			gameObject.SetActive(active);
		}

		public void UpdateCellView(MissionListDetailInfo missionInfo) {
			if (missionInfo.mission.isSecret && !missionInfo.progressComplete) {
				missionNameLabel.text = Localize.Get("home.mission.secret");
			} else {
				missionNameLabel.text = missionInfo.mission.name;
			}

			// The shown count is capped at the target, so progress 12 of 10 reads 10/10, while the
			// bar receives the uncapped ratio 1.2.
			progressValueLabel.text = string.Format("{0}/{1}", Mathf.Min(missionInfo.progress, missionInfo.mission.detail.value), missionInfo.mission.detail.value);
			_progressBar.value = (float)missionInfo.progress / missionInfo.mission.detail.value;
			// 残り時間
			if (missionInfo.mission.category == MissionCategory.DAILY || missionInfo.isDaily) {
				clockIcon.enabled = remainingTimeLabel.enabled = true;
				SetRemainingTime(DalnomexDataManager.GetUser().nextDateTime);
			} else if (DalnomexConditionUtility.HasTimeCondition(missionInfo.mission.conditions) && missionInfo.mission.conditions.time[0].end > 0) {
				clockIcon.enabled = remainingTimeLabel.enabled = true;
				SetRemainingTime(missionInfo.mission.conditions.time[0].end);
			} else {
				clockIcon.enabled = remainingTimeLabel.enabled = false;
			}

			// Complete-type missions use white for all four labels. Other missions use blue and
			// gray, and the progress value turns blue once the progress is complete.
			if (missionInfo.mission.detail.missionType == MissionType.complete) {
				DalnomexLabelColor.UpdateLabelColor(missionNameLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE1, false);
				DalnomexLabelColor.UpdateLabelColor(remainingTimeLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE1, false);
				DalnomexLabelColor.UpdateLabelColor(progressTitleLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE1, false);
				DalnomexLabelColor.UpdateLabelColor(progressValueLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE1_NUM, false);
			} else {
				DalnomexLabelColor.UpdateLabelColor(missionNameLabel, DalnomexLabelColor.ColorType.STRONG_BLUE, false);
				DalnomexLabelColor.UpdateLabelColor(remainingTimeLabel, DalnomexLabelColor.ColorType.NORMAL_GRAY, false);
				DalnomexLabelColor.UpdateLabelColor(progressTitleLabel, DalnomexLabelColor.ColorType.NORMAL_GRAY, false);

				if (missionInfo.progressComplete) {
					DalnomexLabelColor.UpdateLabelColor(progressValueLabel, DalnomexLabelColor.ColorType.STRONG_BLUE, false);
				} else {
					DalnomexLabelColor.UpdateLabelColor(progressValueLabel, DalnomexLabelColor.ColorType.NORMAL_GRAY, false);
				}
			}
		}

		/// <summary>
		/// Takes the end time and shows the milliseconds left until it (0 once it is past; both are
		/// ulong) in the largest unit only, e.g. 90,000,000 ms (1 day 1 hour) shows as 1 day.
		/// </summary>
		void SetRemainingTime(ulong end) {
			var now = DalnomexDataManager.GetTimeInfo().Now;
			var remainingTimeSpan = TimeSpan.FromMilliseconds(end > now ? end - now : 0);

			if (remainingTimeSpan.Days > 0) {
				remainingTimeLabel.text = Localize.Get("home.mission.cell.time.day", remainingTimeSpan.Days);
			} else if (remainingTimeSpan.Hours > 0) {
				remainingTimeLabel.text = Localize.Get("home.mission.cell.time.hour", remainingTimeSpan.Hours);
			} else {
				// Below one hour the minute count is raised to at least 1, so 30 seconds left, or
				// an end already past, shows as 1 minute.
				remainingTimeLabel.text = Localize.Get("home.mission.cell.time.minute", Mathf.Max(1, remainingTimeSpan.Minutes));
			}
		}
	}
}
