/*
 * Row data for the event stage list, built either from an index alone or from an index plus stage,
 * user progress and difficulty.
 */
using System;
using TalsaRa;
using Home.BattleSetting;
using UnityEngine;

namespace Home.Event
{
	public class EventStageVirtualCell : BattleStageVirtualCell
    {
        /// <summary>
        /// Sets only the index; stage, userStage and difficulty are not assigned here.
        /// </summary>
        public EventStageVirtualCell(int idx)
        {
            this.Index = idx;
        }
        
	    public EventStageVirtualCell(int idx, Network.StageInfo stage, Network.UserStageInfo userStage, GameEnum.Difficulty difficulty)
	    {
	        this.Index = idx;
	        this.stage = stage;
	        this.userStage = userStage;
	        this.difficulty = difficulty;
	    }
    }
}
