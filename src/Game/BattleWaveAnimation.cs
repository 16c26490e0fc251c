/*
 * Plays a battle wave's intro as a coroutine and returns its handle for the caller to yield on.
 * PlayWaveAnimation first looks for a living boss enemy whose approach motion carries camera data.
 * If none is found, every character plays its own approach and the shared camera approach runs.
 * Otherwise one such boss is picked at random and its own motion drives the scene, staged
 * differently for big boss waves. IsUniqueAnimation records which path ran, and wave must be set
 * before the normal or big boss path, since both read its coordinates.
 */
using System.Collections;
using System.Collections.Generic; // List
using UnityEngine;
using DG.Tweening;

namespace Game
{
public class BattleWaveAnimation : MonoBehaviour
{
//--------------------------------------------------
//	fields
//--------------------------------------------------
	private class UniqueWaveAnimation
	{
		/// <summary>
		/// Pairs a boss with the approach motion found for it; only _FindApproachCamera creates
		/// these.
		/// </summary>
		public			BattleCharacterInfo		Character { get; private set; }
		public			MotionDefine			Motion { get; private set; }

		public UniqueWaveAnimation(BattleCharacterInfo character, MotionDefine motion)
		{
			this.Character = character;
			this.Motion = motion;
		}
	}

	/// <summary>
	/// Set as each coroutine starts, so it reflects the latest call even if that coroutine exits
	/// early: true for a boss-driven intro, false for the normal one.
	/// </summary>
	public			bool				IsUniqueAnimation { get; private set; }

	/// <summary>
	/// Read through characterCoordinate by the normal and big boss paths; the big boss path also
	/// realigns its idle positions.
	/// </summary>
	public			BattleWave			wave { get; set; }
//--------------------------------------------------
//	public methods
//--------------------------------------------------
	public YieldInstruction PlayWaveAnimation(int currentWaveIndex, int allWaveCount, bool isBossWave, bool isBigBoss, List<BattleCharacterInfo> allies, List<BattleCharacterInfo> enemies)
	{
		//------------------------
		//	Debug
		//------------------------
		Debug.Log("Wave === " + currentWaveIndex);

		// A non-null result means at least one living boss has an approach motion with camera
		// data.
		UniqueWaveAnimation animationData = _FindApproachCamera(enemies);
		if (animationData == null)
		{
			return StartCoroutine(_PlayNormalWaveAnimation(currentWaveIndex, allWaveCount, isBossWave, isBigBoss, allies, enemies));
		}
		else if (isBigBoss)
		{
			// enemies.Count is passed so the boss is placed within the same layout row the other
			// enemies use.
			return StartCoroutine(_PlayBigBossWaveAnimation(currentWaveIndex, allWaveCount, enemies.Count, animationData));
		}
		else
		{
			return StartCoroutine(_PlayUniqueWaveAnimation(currentWaveIndex, allWaveCount, isBossWave, animationData));
		}
	}

	private UniqueWaveAnimation _FindApproachCamera(List<BattleCharacterInfo> characterList)
	{
		// With no enemies there is no candidate, and the normal intro is used.
		if (Utility.IsNullOrEmpty(characterList) == true)
		{
			return null;
		}

		List<UniqueWaveAnimation> hitList = null;
		for (int index = 0; index < characterList.Count; ++index)
		{
			BattleCharacterInfo character = characterList[index];
			// Dead enemies and non-bosses are skipped first; then bosses without an approach
			// motion, or whose motion lacks camera data.
			if (character.isDie == true)
			{
				continue;
			}
			else if (character.isBoss == false)
			{
				continue;
			}

			// find Approach
			MotionDefine motion = TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.GetMotionDefine(character, BattleResourceManager.CharacterMotionType.APPROACH);
			if (motion == null)
			{
				continue;
			}
			else if (motion.GetAnimationData(MotionDefine.AnimationType.CAMERA) == null)
			{
				continue;
			}

			// The list is created only on the first hit, so it stays null when nothing qualifies.
			hitList = hitList ?? new List<UniqueWaveAnimation>();
			hitList.Add(new UniqueWaveAnimation(character, motion));
		}

		// With several qualifying bosses, one is chosen at random; two eligible bosses can give
		// either intro.
		return Utility.RandomPick(hitList);
	}

	private IEnumerator _PlayUniqueWaveAnimation(int currentWaveIndex, int allWaveCount, bool isBossWave, UniqueWaveAnimation waveAnimation)
	{
		this.IsUniqueAnimation = true;

		// These early exits end the coroutine at once, so the caller's yield finishes with no fade
		// or wave banner.
		if (waveAnimation == null ||
			waveAnimation.Character == null ||
			waveAnimation.Motion == null)
		{
			yield break;
		}

		CharacterModelController model = BattleUtility.GetModel(waveAnimation.Character);
		if (model == null)
		{
			yield break;
		}

		// Only the boss model stays active. It is placed at the origin with unit scale and full
		// mesh, and the camera base is reset to the origin and identity.
		TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterActiveList(new int[] { model.modelIndex });
		TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterTransform(model.modelIndex, Vector3.zero, Quaternion.identity);
		model.SetModelScale(Vector3.one);
		model.SwitchMesh(CharacterPartsMeshType.ORIGINAL);

		GameCameraController.Instance.basePosition = Vector3.zero;
		GameCameraController.Instance.baseRotation = Quaternion.identity;

		TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayMotion(waveAnimation.Motion, model, 0F);

		// The wait ends 0.1 s before the motion does. For example, a 3.0 s motion gives a 2.9 s
		// wait measured from here.
		float motionDuration = waveAnimation.Motion.length - 0.1F;
		float startTime = Time.time;
		var waitForEndCamera = new WaitWhile(() => { return (Time.time - startTime < motionDuration); });

		// The fade and the wave banner run one after the other while the motion plays, then any
		// remaining motion time is waited out. The total is therefore the longer of the two: fade
		// plus banner, or the motion minus 0.1 s.
		yield return TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.FadeIn(Color.black, 0.3f, null).WaitForCompletion();
		yield return StartCoroutine(TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetWavePanel().ShowWave(isBossWave, currentWaveIndex, allWaveCount));
		yield return waitForEndCamera;
		// Unlike the other paths, this one starts a screenshot fade-out after the wait and does
		// not wait for it.
		TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.ShowScreenshotAndFadeOut(0.3f);

		yield return 0;
	}

	private IEnumerator _PlayBigBossWaveAnimation(int currentWaveIndex, int allWaveCount, int enemyCount, UniqueWaveAnimation waveAnimation)
	{
		this.IsUniqueAnimation = true;

		if (waveAnimation == null ||
			waveAnimation.Character == null ||
			waveAnimation.Motion == null)
		{
			yield break;
		}

		CharacterModelController model = BattleUtility.GetModel(waveAnimation.Character);
		if (model == null)
		{
			yield break;
		}

		// Idle positions are realigned and one frame is yielded before the boss is placed.
		if (this.wave != null)
		{
			this.wave.AlignIdlingPositions(false, false, true, false, 0F);
			yield return 0;
		}

		// Unlike the unique path, the boss keeps its enemy slot plus model offset. It is turned
		// -180 degrees around Y, and the camera uses the big boss idle base.
		Quaternion rot = Quaternion.Euler(0, -180, 0);
		Vector3 pos = wave.characterCoordinate.GetEnemyPosition(waveAnimation.Character.positionIndex, enemyCount, waveAnimation.Character.modelPartsInfo.offset.position);
		TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterTransform(model.modelIndex, pos, rot);
		model.SetModelScale(Vector3.one);
		model.SwitchMesh(CharacterPartsMeshType.ORIGINAL);

		GameCameraController.Instance.basePosition = BattleDefine.GetIdleCameraBasePosition(true);
		GameCameraController.Instance.baseRotation = Quaternion.identity;

		TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayMotion(waveAnimation.Motion, model, 0F);

		// Camera scale is reset to 1 before the timed wait starts.
		GameCameraController.Instance.baseScale = 1F;
		float motionDuration = waveAnimation.Motion.length - 0.1F;
		float startTime = Time.time;
		var waitForEndCamera = new WaitWhile(() => { return (Time.time - startTime < motionDuration); });

		yield return TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.FadeIn(Color.black, 0.3f, null).WaitForCompletion();
		// The banner is always shown in boss style here, whatever the caller's isBossWave was.
		yield return StartCoroutine(TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetWavePanel().ShowWave(true, currentWaveIndex, allWaveCount));
		yield return waitForEndCamera;

		yield return 0;
	}

	private IEnumerator _PlayNormalWaveAnimation(int currentWaveIndex, int allWaveCount, bool isBossWave, bool isBigBoss, List<BattleCharacterInfo> allies, List<BattleCharacterInfo> enemies)
	{
		this.IsUniqueAnimation = false;

		float maxMotionLength = 0F;

		// Every enemy is placed in its slot, facing 180 degrees, at enemy scale with the LOD mesh,
		// and shown only if alive. Only living enemies play the approach motion.
		for (int index = 0; index < enemies.Count; ++index)
		{
			BattleUtility.SetModelVisibility(enemies[index], enemies[index].isAlive);
			TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.SetCharacterTransform(enemies[index],
													wave.characterCoordinate.GetEnemyPosition(enemies[index].positionIndex, enemies.Count, enemies[index].modelPartsInfo.offset.position),
													Quaternion.Euler(0F, 180F, 0F)
												);
			CharacterModelController character = TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.GetModel(enemies[index]);
			character.SetModelScale(Vector3.one * BattleDefine.ENEMY_SCALE);
			character.SwitchMesh(CharacterPartsMeshType.LOD);

			if (enemies[index].isAlive == true)
			{
				// Each motion starts after the delay for its list position in ENEMY_DELAY_TIME, so
				// that table needs an entry for every enemy index used.
				float motionLength = TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayCharacterMotion(enemies[index], BattleResourceManager.CharacterMotionType.APPROACH, 0F, BattleDefine.ENEMY_DELAY_TIME[index]);
				// Keeps the largest motion length minus its delay. For example, lengths 2.0 and
				// 2.5 with delays 0 and 0.3 give max(2.0, 2.2) = 2.2.
				maxMotionLength = Mathf.Max(maxMotionLength, (motionLength - BattleDefine.ENEMY_DELAY_TIME[index]));
			}
		}

		for (int index = 0; index < allies.Count; ++index)
		{
			BattleUtility.SetModelVisibility(allies[index], allies[index].isAlive);
			Quaternion rotation = wave.characterCoordinate.GetAllyRotation(allies[index].positionIndex);
			TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.SetCharacterTransform(allies[index], wave.characterCoordinate.GetAllyPosition(allies[index].positionIndex), rotation);
			CharacterModelController character = TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.GetModel(allies[index]);
			character.SetModelScale(Vector3.one * BattleDefine.ALLY_SCALE);
			character.SwitchMesh(CharacterPartsMeshType.LOD);

			if (allies[index].isAlive == true)
			{
				// Allies follow the same steps, using ALLY_DELAY_TIME by list position and the
				// rotation for their slot from the coordinates.
				float motionLength = TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayCharacterMotion(allies[index], BattleResourceManager.CharacterMotionType.APPROACH, 0F, BattleDefine.ALLY_DELAY_TIME[index]);
				maxMotionLength = Mathf.Max(maxMotionLength, (motionLength - BattleDefine.ALLY_DELAY_TIME[index]));
			}
		}

		MotionDefine cameraMotion = TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.GetMotionDefine(BattleResourceManager.CameraMotionType.APPROACH);

		// The camera base depends on isBigBoss, and the shared approach camera motion then runs
		// from it.
		GameCameraController.Instance.basePosition = BattleDefine.GetIdleCameraBasePosition(isBigBoss);
		GameCameraController.Instance.baseRotation = Quaternion.identity;
		GameCameraController.Instance.PlayMotion(cameraMotion);

		float startTime = Time.time;
		// Unlike the boss paths, this wait covers the full camera motion length, with no 0.1 s
		// trim.
		var waitForEndCamera = new WaitWhile(() => { return (Time.time - startTime < cameraMotion.length); });

		yield return TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.FadeIn(Color.black, 0.3f, null).WaitForCompletion();
		yield return StartCoroutine(TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetWavePanel().ShowWave(isBossWave, currentWaveIndex, allWaveCount));
		yield return waitForEndCamera;
	}
}


}
