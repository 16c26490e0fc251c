/*
 * Creates one retry cell for each training frame and stacks the cells downward below a 100-unit
 * description area. It also adds up Height so the window can size itself.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Home.Training
{
	/// <summary>
	/// リトライユニットのコンテンツView.
	/// </summary>
	public class TrainingRetryContent : MonoBehaviourExtend
	{
		public int Height { get; private set; }
		private const int DESCRIPTION_HEIGHT = 100;


		[SerializeField] private TrainingRetryCell _pref;
		[SerializeField] private UIWidget _container;


		public void SetParam(GameObject parent, List<TrainingFrameInfo> list)
		{
			// Height starts at 120, which is the description height of 100 plus 20.
			Height = DESCRIPTION_HEIGHT + 20;

			int y = -DESCRIPTION_HEIGHT;
			// Each cell takes 164 + 20 = 184. For two items, the cells sit at y -100 and -284, y
			// ends at -468, Height becomes 488, and the container bottom is set to -501.
			int cellHeight = TrainingRetryCell.Height + 20;

			foreach (var item in list)
			{
				var cell = Instantiate<TrainingRetryCell>(_pref);
				var info = DalnomexDataManager.GetMaster().GetCharacterInfo(item.CharacterId);
				cell.SetupView(info);
				cell.SetParamter(_container.gameObject, item.TrainingId, y);

				y -= (cellHeight);
				Height += cellHeight;
			}

			// The container's bottom edge is placed 33 units below the point where the next cell
			// would have started.
			_container.bottomAnchor.absolute = y - 33;
		}
	}
}
