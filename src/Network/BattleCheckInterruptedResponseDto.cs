/*
 * Response shape for the interrupted-data check, holding one validity flag.
 */
using UnityEngine;
using System;
using JsonFx.Json;

namespace Network
{
	[System.Serializable]
	public class BattleCheckInterruptedResponseDto  : TalsaRa.ProteusAPIDto
	{
		public bool is_valid;
	}
}
