/*
 * Shows how many members are training against how many frames are filled, read from the status
 * list given to Initialize. Initialize must run before GetButtonCount or isActive, because both
 * read that stored list.
 */
using UnityEngine;

using TalsaRa;
using DG.Tweening;
using Network;

namespace Home.Training {
	/// <summary>
	/// トレーニングボタン
	/// </summary>
	public class GoTrainingSelectButton : DalnomexButtonBase
	{
		[SerializeField] private UILabel _trainingCount;
		[SerializeField] private UIWidget _buttonWidget;

		private TrainingStatusList _status;

		private bool isActive
		{
			get { return _status.TrainingMemberCount < 3; }
		}

		/// <summary>初期化</summary>
		/// <param name="status"></param>
		public void Initialize(TrainingStatusList status)
		{
			_status = status;
			_trainingCount.text = GetButtonCount();
		}

		/// <summary>ウィジェット取得</summary>
		public UIWidget GetWidget()
		{
			return _buttonWidget;
		}

		/// <summary>参加人数</summary>
		/// <returns></returns>
		public string GetButtonCount()
		{
			// For 2 members and 3 filled frames the label reads "2/3".
			return string.Format("{0}/{1}", _status.TrainingMemberCount, _status.FullfilledFrameCount);
		}
	}
}
