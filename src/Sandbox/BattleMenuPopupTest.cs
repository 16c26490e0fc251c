/*
 * Previews the battle pause popup with dummy data. It hides every object in disableList, then
 * creates the pause window from dummy battle fixed info, fills its drop rewards and opens it. The
 * option handler opens an option window under the pause content. The dropout handler closes the
 * window and opens a second pause window built from the arena fixed info, which is created up
 * front so the handler can reuse it, with a different reward list.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

namespace Sandbox
{
	public class BattleMenuPopupTest : MonoBehaviour
	{
		public List<GameObject> disableList;

		// Use this for initialization
		void Start ()
		{
			var arenaInfo = DummyBattleDataProvider.CreateBattleFixedInfoInArena();
			var info = DummyBattleDataProvider.CreateBattleInfo();
			info.executeInfo.InitializeWave();
			disableList.ForEach(g => {
				g.SetActive(false);
			});

			var window = AbstBattleUIPopupWindow<Game.BattleUIPauseWindow, Game.BattleUIPauseContent>.Create(gameObject, info.fixedInfo);
			window.content.DropReward.SetDrops(DummyBattleDataProvider.CreateRewardList(123987, 1, 2, 6));

			StartCoroutine(window.frame.OpenCoroutine());

			window.content.onOption += () => {
				var optionWindow = BattleOptionWindow.Create(window.content.gameObject);
				optionWindow.Open();
			};

			window.content.onDropout += () => {
				window.frame.Close();

				var pauseWindow = AbstBattleUIPopupWindow<Game.BattleUIPauseWindow, Game.BattleUIPauseContent>.Create(gameObject, arenaInfo);
				pauseWindow.content.DropReward.SetDrops(DummyBattleDataProvider.CreateRewardList(123987, 1, 2, 2));
				StartCoroutine(pauseWindow.frame.OpenCoroutine());
			};
		}
	}
}
