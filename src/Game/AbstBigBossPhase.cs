/*
 * Runs one scripted big-boss phase as a component that is removed when the phase ends. Initialize
 * must come first: it stores the wave, the boss and its child characters, and derives their boss
 * and child info from them. Play starts _Play, which waits for the subclass's _PlayCoroutine and
 * then calls _Teardown. The protected helpers are building blocks for subclasses. One plays an in
 * motion for the boss, waits its duration and switches to an out motion, and another does the same
 * for every child at once. Two more fade every child model in or out as one tween sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using UnityEngine;

namespace Game
{
	public abstract class AbstBigBossPhase : MonoBehaviourExtend
	{
        protected BattleWave _wave;

		protected BattleCharacterInfo _bigBossCharacter;

		protected BattleBigBossInfo _bigBossInfo;


		protected List<BattleCharacterInfo> _bigBossChildCharacters;
		
		protected List<BattleBigBossChildInfo> _bigBossChildren;

        public virtual void Initialize(BattleWave wave, BattleCharacterInfo bigBoss,  List<BattleCharacterInfo> bigBossChildCharacters)
        {
            _wave = wave;
            _bigBossCharacter = bigBoss;
			_bigBossInfo = bigBoss.bigBossInfo;

			_bigBossChildCharacters = bigBossChildCharacters;

			_bigBossChildren = _bigBossChildCharacters.ConvertList(c => c.bigBossChildInfo, true, true);

            Debug.Log(GetType().Name + " => " + string.Join(", ", _bigBossChildCharacters.ConvertList(c => c.index + ":" + c.name, true, true).ToArray()));
        }


		public YieldInstruction Play()
		{
			return this.StartCoroutineIfExist(_Play());
		}

		protected virtual IEnumerator _Play()
		{
			yield return _PlayCoroutine();

			// Teardown runs only after the subclass coroutine has finished; the default destroys
			// this component, not its GameObject.
			_Teardown();
		}

		protected abstract IEnumerator _PlayCoroutine();

		protected IEnumerator _PlayBossMotion(BattleResourceManager.CharacterMotionType inMotion, BattleResourceManager.CharacterMotionType outMotion)
		{
			// The motion is started before the camera fields are reset, so the camera changes
			// while the boss is already moving, and the method then waits for that motion to end.
			var coroutine = StartCoroutine(_PlayMotion(this._bigBossCharacter, inMotion, outMotion));

			GameCameraController.Instance.basePosition = BattleDefine.GetIdleCameraBasePosition(true);
			GameCameraController.Instance.baseRotation = Quaternion.identity;
			GameCameraController.Instance.customFovWeight = 0;
			GameCameraController.Instance.lookAtWeight = 0;

			yield return coroutine;
		}

		protected IEnumerator _PlayChildMotion(BattleResourceManager.CharacterMotionType inMotion, System.Func<BattleCharacterInfo, BattleResourceManager.CharacterMotionType> outMotion)
		{
			List<Coroutine> coroutines = new List<Coroutine>();

			foreach (var c in _bigBossChildCharacters)
			{
				BattleCharacterModelManager.Instance.SetCharacterActive(c, true);


				// Every child is activated and its motion started before any waiting, so all
				// children move at the same time, each with its own out motion chosen by the given
				// function.
				coroutines.Add(StartCoroutine(_PlayMotion(c, inMotion, outMotion.InvokeSafe(c))));
			}

			// Waiting on each started coroutine in turn ends once the slowest child's motion has
			// finished.
			foreach (var enumerator in coroutines)
			{
				yield return enumerator;
			}
		}

		protected IEnumerator _PlayMotion(BattleCharacterInfo character, BattleResourceManager.CharacterMotionType inMotion,
			BattleResourceManager.CharacterMotionType outMotion)
		{
			var motion = BattleResourceManager.Instance.GetMotionDefine(character, inMotion);
			var duration = BattleCharacterModelManager.Instance.PlayMotion(character, inMotion, motion);

			yield return new WaitForSeconds(duration);

			BattleCharacterModelManager.Instance.PlayCharacterMotion(character, outMotion);
		}

		protected YieldInstruction _FadeInChildModels(System.Action<BattleCharacterInfo> onFadeIn = null)
		{
			var seq = DOTween.Sequence();

			foreach (var c in _bigBossChildCharacters)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(c);
				if (model != null)
				{
					// Join runs all child fades in parallel, children without a model are skipped,
					// and the callback fires for each child as its own fade completes.
					seq.Join(DalnomexCommonAnimation.CommonTransition.CharacterFadeIn(model).OnComplete(() => onFadeIn.InvokeSafe(c)));
				}
			}

			return seq.Play().WaitForCompletion();
		}

		protected YieldInstruction _FadeOutChildModels(System.Action<BattleCharacterInfo> onFadeOut = null)
		{
			var seq = DOTween.Sequence();

			foreach (var c in _bigBossChildCharacters)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(c);
				if (model != null)
				{
					seq.Join(DalnomexCommonAnimation.CommonTransition.CharacterFadeOut(model).OnComplete(() => onFadeOut.InvokeSafe(c)));
				}
			}

			return seq.Play().WaitForCompletion();
		}

        protected virtual void _Teardown()
        {
			Destroy(this);
        }
    }
}
