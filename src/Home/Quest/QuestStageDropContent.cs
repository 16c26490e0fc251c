/*
 * Shows a stage's possible drops in a drag list. SetContent makes one real cell for each drop and
 * one virtual cell for each drop, then lets the list area assign data and lay them out.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Home.Quest
{
	public class QuestStageDropContent : MonoBehaviourExtend
	{
		[SerializeField]
		protected ListDragArea listDragArea;

		[SerializeField]
		private QuestStageDropReallCell realCellPrefab;

		public static QuestStageDropContent Create(GameObject parent)
		{
			var content = GameObject.Instantiate(Resources.Load<QuestStageDropContent>("Prefabs/Window/Quest/QuestStageDropContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			return content;
		}

		public void SetContent(List<Network.QuestStageDropInfo> dropInfos)
		{
			// When all cells fit in the view, the list is centred instead of aligned to one edge.
			listDragArea.centerAlignmentIfFit = true;

			for (var i = 0; i < dropInfos.Count; i++)
			{
				// There is one real cell per drop, so no cells are reused here. A list of 0 drops
				// adds no cells.
				listDragArea.CellAdd(GameObject.Instantiate(realCellPrefab));
			}

			var virtualActivityInfos = new List<ListVirtualCellBase>();
			for (var i = 0; i < dropInfos.Count; i++)
			{
				// Each virtual cell's index is its position in dropInfos, which keeps the order of
				// the drops.
				virtualActivityInfos.Add(new QuestStageDropVirtualCell(i, dropInfos[i]));
			}

			// The virtual list must be set before SortUpdate and SetInitialize, which place cells
			// using that list.
			listDragArea.SetVirtualCellList(virtualActivityInfos);
			listDragArea.SortUpdate();
			listDragArea.SetInitialize();
		}
	}
}
