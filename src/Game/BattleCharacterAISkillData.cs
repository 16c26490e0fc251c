/*
 * Serializable AI setting holding skillChooseRate, a float that a new instance sets to 90.
 */
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class BattleCharacterAISkillData
	{
		public float skillChooseRate;

		public BattleCharacterAISkillData()
		{
			this.skillChooseRate = 90f;
		}
	}
}
