/*
 * Drives a BattleUIOrderController with dummy battle data. Start copies the inspector flags, loads
 * the battle textures, starts the wave, sorts the characters by index and plays the first order
 * with no acting character. Ticking next in the inspector runs Next once on the following Update,
 * which rotates the queue.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Game;
using UnityEngine;

namespace Sandbox {
public class BattleUIOrderControllerTest : MonoBehaviour {
	public BattleUIOrderController orderController;

	private BattleInfo battleInfo;
	private List<BattleCharacterInfo> characters;
	public bool isAuto;
	public bool isTower;
	public bool next;

	public int commandCount;

	protected virtual IEnumerator Start()
	{
		orderController.IsAuto = isAuto;
		orderController.IsCountableBattle = isTower;
		battleInfo = DummyBattleDataProvider.CreateBattleInfo();
		yield return MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.LoadAllTexture(battleInfo.fixedInfo);
		
		battleInfo.executeInfo.InitializeWave();
		characters = new List<BattleCharacterInfo>(battleInfo.executeInfo.characters);
		// The subtraction comparator sorts by ascending index, so indexes 2, 0, 1 come out as 0,
		// 1, 2.
		characters.Sort((c0, c1) => c0.index - c1.index);
		yield return 0;
		orderController.PlayOrder(battleInfo.fixedInfo, null, characters, 0);
    }

    private void Update()
    {
        if(next)
        {
            next = false;
            Next();
        }
    }

    /// <summary>
    /// Needs Start to have finished and at least one character in the list. It moves the head to
    /// the tail, so [A, B, C] becomes [B, C, A], with A passed as the actor. The pre-increment
    /// makes the first call pass 1, since Start used 0.
    /// </summary>
    public void Next()
    {
        orderController.IsAuto = isAuto;
        orderController.IsCountableBattle = isTower;
        var cacheTop = characters[0];
        characters.RemoveAt(0);
        characters.Add(cacheTop);
        orderController.PlayOrder(battleInfo.fixedInfo, cacheTop, characters, ++commandCount);
    }

}
}
