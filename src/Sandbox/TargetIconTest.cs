/*
 * Lays out a target icon for every dummy battle character in the UIGrid this component requires.
 * Start builds the battle data, loads its textures, waits 0.1 seconds and destroys any icons
 * already under it. It then adds one icon per character with GOOD compatibility and not disabled.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Game;
using UnityEngine;

namespace Sandbox {
	[RequireComponent(typeof(UIGrid))]
	public class TargetIconTest : MonoBehaviourExtend
	{
		private BattleInfo _battleInfo;
		public BattleUITargetIcon _targetIconPrefab;

		protected virtual IEnumerator Start()
		{
			_battleInfo = DummyBattleDataProvider.CreateBattleInfo();
			yield return MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.LoadAllTexture(_battleInfo.fixedInfo);
			yield return new WaitForSeconds(0.1f);
			foreach (var icon in GetComponentsInChildren<BattleUITargetIcon>())
			{
				Destroy(icon.gameObject);
			}
			foreach (var character in _battleInfo.fixedInfo.characters)
			{
				_Test(character, GameEnum.Compatibility.GOOD, false);
			}
		}

		protected void _Test(BattleCharacterInfo targetChar, GameEnum.Compatibility compatibility, bool isDisabled)
		{
			var icon = Instantiate<BattleUITargetIcon>(_targetIconPrefab);
			// Appends the test inputs to the clone's name, such as "…(Clone):<name> GOOD False",
			// so each icon can be picked out in the hierarchy.
			icon.name += ":" + targetChar.name + " " + compatibility + " " + isDisabled;
			AddChild(icon.gameObject);
			icon.UpdateIcon(targetChar, compatibility, isDisabled);
			// Set after every addition so the grid re-lays out each new icon.
			GetComponent<UIGrid>().repositionNow = true;
		}
		

	}
	
}
