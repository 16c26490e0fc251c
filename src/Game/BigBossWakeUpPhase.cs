/*
 * Big boss revival sequence. Allies fade out while the child models fade in, and the boss and
 * child wake-up motions start together, each moving on to an idle motion the wave selects. Allies
 * fade back in after 0.9 seconds. The phase then waits for both motions and prewarms the idle
 * motion for the next mode.
 */
using System.Collections;
using TalsaRa;
using UnityEngine;
using Game.Log;

namespace Game
{
	/// <summary>
	/// 大ボスの復活演出を再生するフェーズ。
	/// </summary>
	public class BigBossWakeUpPhase : AbstBigBossPhase
	{
		protected override IEnumerator _PlayCoroutine ()
		{
			Debug.Log (TextUtility.GetUnityColorString(Color.cyan, this.GetType().Name + " " + this._bigBossInfo));
			_wave.FadeOutAllyCharacters (0);
			_FadeInChildModels (null);
			// The boss's follow-up idle is chosen here, when the coroutine starts, while each
			// child's comes from the delegate below.
			var bossMotionCoroutine = StartCoroutine (
				                          _PlayBossMotion (
					                          BattleResourceManager.CharacterMotionType.WAKE_UP,
					                          _wave.SelectIdleMotion(_bigBossCharacter)
				                          )
			                          );
			var childMotionCoroutine = StartCoroutine (
				                           _PlayChildMotion (
					                           BattleResourceManager.CharacterMotionType.WAKE_UP,
					                           (c) => {
						                           var motionType = this._wave.SelectIdleMotion (c);
						                           return motionType;
					                           }
				                           )
			                           );
			yield return new WaitForSeconds (0.9f);
			_wave.FadeInAllyCharacters (0);
			yield return childMotionCoroutine;
			yield return bossMotionCoroutine;
			
			_wave.PrewarmIdleMotion (_bigBossInfo.nextMode);
		}
	}
}
