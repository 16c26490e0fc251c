/*
 * Holds one mission's detail data and its list index as a virtual list entry; MissionEventView
 * builds these in order and skips complete missions.
 */
using Network;
using UnityEngine;
using System;


namespace Home.Mission
{
	// 一覧の真の姿と仮の姿と
	// 一覧でスクロールした時に上下させれば良い -> virtual
	// タップした時に表示差せれば良い -> real

	// Virtualは画面に表示出来る数を用意。一覧でスクロールしている時に勢いよくスクロールしないと、
	// 奥の要素が見えちゃうから。
	// 一番奥を見せるためには、スクロールしている時の支那目線の縦の長さ分だけ用意すれば良い

	public class MissionVirtualCell : TalsaRa.ListVirtualCellBase
	{
		public MissionListDetailInfo missionDetailInfo { get; private set; }

		public MissionVirtualCell(int i, MissionListDetailInfo missionListDetailInfo, TalsaRa.ListDragArea dragArea)
		{
			Initialize(dragArea);
			this.Index = i;
			this.missionDetailInfo = missionListDetailInfo;
		}
	}
}
