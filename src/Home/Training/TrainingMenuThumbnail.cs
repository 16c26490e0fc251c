/*
 * Fills a training menu thumbnail from menu info: the points label, the name with its required
 * time, and an icon sprite picked from the training id. It also builds a fade-slide tween for its
 * widget in a direction the caller sets beforehand.
 */
using Network;
using System;
using UnityEngine;
using TalsaRa;
using DG.Tweening;

namespace Home.Training
{
	[RequireComponent(typeof(UIWidget))]
	public class TrainingMenuThumbnail : MonoBehaviourExtend
	{
		private const string IconNamePrefix = "img_ui_training_";
		[SerializeField]
		private UILabel _addPoint;
		[SerializeField]
		private UILabel _trainingName;
		[SerializeField]
		private UISprite _trainingIcon;

		private UIWidget _panel;
		private DalnomexCommonAnimation.SlideDirection _sliderDirection;

		// Use this for initialization
		private void Start()
		{
			// _panel is only fetched in Start, so calling GetTweenSequence before Start passes a
			// null widget.
			_panel = base.gameObject.GetComponent<UIWidget>();
		}
        
		public void Initialize(TrainingMenuInfo info)
		{
			DateTime trainingtime = TimeUtility.ConvertUnixToUTC(info.needTime);
			// A needTime below 3600000 picks the minute format key and anything else picks the
			// hours key. For example, 1800000 picks minutes.
			string addTime = info.needTime < 3600000 ? Localize.Get("training.minute") : Localize.Get("training.hours");
			_addPoint.text = Localize.Get("training.add_intimacy", info.point);
			_trainingIcon.spriteName = iconName(info);
			// The name and the formatted time are joined with no separator.
			_trainingName.text = info.name + TimeUtility.ChangeDateTimeToString(addTime, trainingtime);
		}

		public void SetSlideDirection(DalnomexCommonAnimation.SlideDirection direction)
		{
			this._sliderDirection = direction;
		}

		public Sequence GetTweenSequence()
		{
			return DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_panel, _sliderDirection);
		}

        private string iconName(TrainingMenuInfo info)
        {
			string trainindName = string.Empty;
			switch (TrainingHelper.TrainindIDConvertType(info.trainingId))
			{
				case TrainingDefine.TrainingMenu.STRETCH:
					trainindName = "stretch";
					break;
				case TrainingDefine.TrainingMenu.HULAHOOP:
					trainindName = "hula-hoop";
					break;
				case TrainingDefine.TrainingMenu.JOMP_ROOP:
					trainindName = "jump-rope";
					break;
				case TrainingDefine.TrainingMenu.KENDO:
					trainindName = "kendo";
					break;
				case TrainingDefine.TrainingMenu.YOGA:
					trainindName = "yoga";
					break;
			}

			// An id that matches none of the five cases leaves the name part blank, so only the
			// prefix is returned.
			return IconNamePrefix + trainindName;
		}
	}
}
