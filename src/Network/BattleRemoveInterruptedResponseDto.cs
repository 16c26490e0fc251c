/*
 * Response shape for discarding interrupted data, holding one success flag.
 */
using UnityEngine;
using System;
using JsonFx.Json;

namespace Network
{
	[System.Serializable]
	public class BattleRemoveInterruptedResponseDto  : TalsaRa.ProteusAPIDto
	{
		public bool success;
	}
}
