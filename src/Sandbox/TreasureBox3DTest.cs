/*
 * Waits for setup and then 0.1 seconds more. It then adds a BattleUIDrop to each of the three
 * anchors and drops there the treasure-box model matching N, R and SSR ability rarity in turn, so
 * the three can be compared side by side.
 */
using System.Collections;
using Game;
using UnityEngine;

namespace Sandbox {

	public class TreasureBox3DTest : MonoBehaviour
	{
		public GameObject pos1;
		public GameObject pos2;
		public GameObject pos3;
		
		private IEnumerator Start()
		{
			yield return new WaitUntil(() => Evvivia.SetupHelper.Instance.IsReady);
			yield return new WaitForSeconds(0.1f);
			
			// 生成.
	 		pos1.AddComponent<BattleUIDrop>().Drop(GameEnumExtend.GetTreasureBoxTypeByAbilityRarity(GameEnum.AbilityRarity.N).GetDropModelName(), pos1.transform);
	 		pos2.AddComponent<BattleUIDrop>().Drop(GameEnumExtend.GetTreasureBoxTypeByAbilityRarity(GameEnum.AbilityRarity.R).GetDropModelName(), pos2.transform);
			pos3.AddComponent<BattleUIDrop>().Drop(GameEnumExtend.GetTreasureBoxTypeByAbilityRarity(GameEnum.AbilityRarity.SSR).GetDropModelName(), pos3.transform);
		}
	}
}
