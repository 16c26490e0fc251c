/*
 * Holds one stage wave record privately and exposes none of its values.
 */
using UnityEngine;

using Dalnomex.Api;

namespace Network
{
	public class StageWaveInfo 
	{
		public StageWaveInfo(StageModeWavesResponseData dto)
		{
			this.dto = dto;		
		}

		private StageModeWavesResponseData dto { get; set; }
	}

}
