/*
 * Bundles the frames, the shared status list and the target UI type that a controller receives
 * when the training display switches screens; all three are fixed at construction.
 */
using TalsaRa;
using System.Collections.Generic;
using UnityEngine;
namespace Home.Training
{
	public class TrainingActiveParameter : IDisplayChangeParameter
	{
		public List<TrainingFrameInfo> FrameList { get; private set; }
		public TrainingStatusList StatusList { get; private set; }
		public TrainingDefine.TRAINING_UI_TYPE Type { get; private set; }

		public TrainingActiveParameter (List<TrainingFrameInfo> frameList, TrainingStatusList list, TrainingDefine.TRAINING_UI_TYPE type) 
		{
			FrameList = frameList;
			StatusList = list;
			Type = type;
		}
	}
}
