/*
 * Builds dummy battle info and initializes its wave. It then logs a timestamp, the fixed info and
 * the characters through BattleLDLogger, and flushes the logger instance.
 */
using UnityEngine;
using System.Collections;
using Game;
using TalsaRa;
using Sandbox;

namespace Sandbox
{
	public class BattleLDLoggerTest : MonoBehaviour
	{
		// Use this for initialization
		private IEnumerator Start ()
		{
			var battleInfo = Sandbox.DummyBattleDataProvider.CreateBattleInfo();

			BattleLDLogger.LogTimestamp();
			battleInfo.executeInfo.InitializeWave();
			BattleLDLogger.Log(battleInfo.fixedInfo);
			BattleLDLogger.Log(battleInfo.executeInfo.characters);
			BattleLDLogger.Instance.Flush();

			yield break;
		}
	}
}
