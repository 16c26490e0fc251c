/*
 * Builds dummy battle data and wraps each character in a TempStatus, logging name and main speed.
 * It then logs the order that Game.BattleUtility.CreateActionOrder returns for those statuses,
 * given entrySizeMax.
 */
using UnityEngine;
using System.Collections;
using Game.AttachEffect;
using Sandbox;
using System.Collections.Generic;

public class BattleTempStatusTest : MonoBehaviour
{
	public int entrySizeMax = 300;

	private IEnumerator Start()
	{
		var battleInfo = DummyBattleDataProvider.CreateBattleInfo();
		battleInfo.executeInfo.InitializeWave();

		var cs = battleInfo.executeInfo.characters.ConvertList(c => new Game.AttachEffect.TempStatus(c));
		foreach (var c in cs) {
			Debug.Log(c.baseCharacter.name + " " + c.mainSpeed);
		}

		// Separates the input listing from the ordered listing so the two can be compared in the
		// console.
		Debug.Log("---");

		var order = Game.BattleUtility.CreateActionOrder(cs, entrySizeMax);
		foreach (var c in order) {
			Debug.Log(c.baseCharacter.name + " " + c.mainSpeed);
		}
		yield break;
	}
}
