/*
 * Wraps a stage mode record, parsing its type into a StageMode and building one StageWaveInfo per
 * wave. The other flags and values read through to the record.
 */
using UnityEngine;
using System.Collections.Generic;

using Dalnomex.Api;

namespace Network
{
	public class StageModeInfo 
	{
		public StageModeInfo(StageModeResponseData dto)
		{
			this.dto = dto;	
			type = dto.type.Parse<GameEnum.StageMode>();

			// Unlike the lists in StageInfo, waves stays null rather than empty when the record
			// has no waves, so callers must check for null.
			if(dto.waves != null)
			{
				waves = new List<StageWaveInfo> ();
				foreach(StageModeWavesResponseData item in dto.waves)
				{
					waves.Add (new StageWaveInfo (item));
				}
			}

		}

		private StageModeResponseData dto { get; set; }
		public GameEnum.StageMode type { get; private set; }

		public string storyDataId { get { return dto.story_data_id; } }
		public int appropriateLevel { get { return  dto.appropriate_level; } }
		public bool isNoContinue { get { return  dto.is_no_continue; } }
		public bool isNoSupport { get { return  dto.is_no_support; } }

		public List<StageWaveInfo> waves { get;  private set; }

		public string loseTip { get { return dto.lose_tip; } }

		public int keyQuantity { get { return dto.key_item_quantity; } }
		public bool hasNoSupportBonus { get { return dto.has_no_support_bonus; } }
	}
}
