/*
 * Stages the opening presentation of a battle wave and returns a Coroutine the caller can yield
 * on. If a living boss among the enemies has an approach motion with camera animation, one such
 * boss is picked at random and shown alone at the origin playing that motion. Otherwise every ally
 * and enemy is placed, scaled and given its approach motion while a shared camera motion plays.
 * Both paths fade in from black, show the wave panel, then wait out the motion, and
 * IsUniqueAnimation records which path ran.
 */
using TalsaRa;
using Game;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

/// <summary>バトルのウェーブのアニメーション</summary>
public class BattleWaveAnimation : MonoBehaviour
{
	/// <summary>特異演出再生中か</summary>
	/// <value><c>true</c> if this instance is unique animation; otherwise, <c>false</c>.</value>
	public bool IsUniqueAnimation { get; private set; }

	/// <summary>ウェーブアニメーションの再生</summary>
	public YieldInstruction PlayWaveAnimation(int currentWaveIndex, int allWaveCount, bool isBossWave,
		List<BattleCharacterInfo> allies, List<BattleCharacterInfo> enemies)
	{
		Debug.Log("Wave === " + currentWaveIndex);

		// A null result selects the normal presentation.
		UniqueWaveAnimation uniqueAnimation = this._FindApproachCamera(enemies);

		// 通常演出
		if (uniqueAnimation == null)
		{
			return this.StartCoroutine(this._PlayNormalWaveAnimation(currentWaveIndex, allWaveCount, isBossWave, allies, enemies));
		}

		// 特異演出
		return this.StartCoroutine(this._PlayUniqueWaveAnimation(currentWaveIndex, allWaveCount, isBossWave, uniqueAnimation));
	}

	/// <summary>最も近づいてくるキャラ（演出）を探す</summary>
	private UniqueWaveAnimation _FindApproachCamera(List<BattleCharacterInfo> characterList)
	{
		// A null or empty enemy list gives no unique presentation.
		if (characterList.IsNullOrEmpty())
		{
			return null;
		}

		// Allocated only on the first qualifying boss, so it stays null when no boss qualifies.
		List<UniqueWaveAnimation> uniqueCharacterList = null;

		for (int i = 0; i < characterList.Count; i++)
		{
			BattleCharacterInfo e = characterList[i];

			// 死亡していない
			if (e.isDie)
			{
				continue;
			}

			// ボス
			if (!e.isBoss)
			{
				continue;
			}

			// ボスの登場モーションを取得
			MotionDefine approachMotion = BattleResourceManager.Instance.GetMotionDefine(e, BattleResourceManager.CharacterMotionType.APPROACH);

			// モーション未設定
			if (approachMotion == null)
			{
				continue;
			}

			// カメラが無い
			if (approachMotion.GetAnimationData(MotionDefine.AnimationType.CAMERA) == null)
			{
				continue;
			}

			// こっからはカメラがあるモーションを使用しているキャラ

			uniqueCharacterList = uniqueCharacterList ?? new List<UniqueWaveAnimation>();

			// モーションとセットで追加する
			uniqueCharacterList.Add(new UniqueWaveAnimation(e, approachMotion));
		}

		// Picks one entry at random from the collected bosses; PlayWaveAnimation uses the result
		// to choose the path.
		return Utility.RandomPick(uniqueCharacterList);
	}

	/// <summary>特異演出ウェーブ処理</summary>
	private IEnumerator _PlayUniqueWaveAnimation(int currentWaveIndex, int allWaveCount, bool isBossWave, UniqueWaveAnimation waveAnimation)
	{
		// Set before the checks below, so it reads true even when the coroutine ends early without
		// playing.
		this.IsUniqueAnimation = true;

		if (waveAnimation == null || waveAnimation.Character == null)
		{
			// 処理途中で外部によって取得対象がなくなった場合
			yield break;
		}

		if (waveAnimation.Motion == null)
		{
			// 処理途中で外部によって取得対象がなくなった場合
			yield break;
		}

		// 特異演出を行うキャラクターを取得
		CharacterModelController model = BattleUtility.GetModel(waveAnimation.Character);

		if (model == null)
		{
			// 処理途中で外部によって取得対象がなくなった場合
			yield break;
		}

		// キャラクターのみ表示
		CharacterManager.Instance.SetCharacterActiveList(new int[] { model.modelIndex });

		// モデルの位置、回転
		CharacterManager.Instance.SetCharacterTransform(model.modelIndex, Vector3.zero, Quaternion.identity);

		// モデルサイズを変更
		model.SetModelScale(Vector3.one);
		// Full-size model with the ORIGINAL mesh, whereas the normal path uses LOD meshes at scale
		// 1 or 0.7.
		model.SwitchMesh(CharacterPartsMeshType.ORIGINAL);

		// カメラ初期化
		GameCameraController.Instance.basePosition = Vector3.zero;
		GameCameraController.Instance.baseRotation = Quaternion.identity;

		// モーションの再生
		BattleCharacterModelManager.Instance.PlayMotion(waveAnimation.Motion, model);

		// The wait ends 0.1 s before the motion's length, e.g. a 3.0 s motion gives 2.9 s.
		float motionDuration = waveAnimation.Motion.length - 0.1f;
		float startTime = Time.time;

		// Timed from startTime, taken as the motion starts, so the fade-in and wave panel run
		// inside that time: if they take 2.0 s of a 2.9 s duration, only 0.9 s is left to wait.
		IEnumerator waitForEndCamera = new WaitWhile(() => Time.time - startTime < motionDuration);

		// FadeIn returns a tween, and its completion is awaited before the wave panel starts.
		yield return BattleUIManager.Instance.FadeIn(Color.black, 0.3f).WaitForCompletion();

		yield return this.StartCoroutine(BattleUIManager.Instance.GetWavePanel().ShowWave(isBossWave, currentWaveIndex, allWaveCount));

		// モーションの終了
		yield return waitForEndCamera;

		// ファイダウトが終了したらスクリーンショットに切り替える
		BattleUIManager.Instance.ShowScreenshotAndFadeOut(0.3f);

		yield return 0;
	}

	/// <summary>通常演出ウェーブ処理</summary>
	private IEnumerator _PlayNormalWaveAnimation(int currentWaveIndex, int allWaveCount, bool isBossWave,
		List<BattleCharacterInfo> allies, List<BattleCharacterInfo> enemies)
	{
		this.IsUniqueAnimation = false;

		// モーションの最大再生時間
		float maxMotionLength = 0f;

		// 敵通常進行
		for (int i = 0; i < enemies.Count; i++)
		{
			// 敵
			BattleUtility.SetModelVisibility(enemies[i], enemies[i].isAlive);

			// 位置
			CharacterManager.Instance.SetCharacterTransform(enemies[i].index, BattleDefine.GetEnemyPosition(i, enemies.Count), Quaternion.Euler(0f, 180f, 0f));

			// モデルサイズを変更
			CharacterModelController character = CharacterManager.Instance.GetCharacterModel(enemies[i].index);
			character.SetModelScale (Vector3.one * 1f);
			character.SwitchMesh(CharacterPartsMeshType.LOD);

			// Only living enemies get the approach motion, delayed by their slot's entry in
			// ENEMY_DELAY_TIME; the table is indexed by i, so it needs an entry for each enemy
			// slot.
			if (enemies[i].isAlive)
			{
				// 登場モーション
				float motionLength = BattleCharacterModelManager.Instance.PlayCharacterMotion(
					enemies[i],
					BattleResourceManager.CharacterMotionType.APPROACH,
					0f,
					BattleDefine.ENEMY_DELAY_TIME[i]
				);

				maxMotionLength = Mathf.Max(maxMotionLength, motionLength - BattleDefine.ENEMY_DELAY_TIME[i]);
			}
		}

		// 自分側
		for (int i = 0; i < allies.Count; i++)
		{
			// 味方
			BattleUtility.SetModelVisibility(allies[i], allies[i].isAlive);

			// 位置
			CharacterManager.Instance.SetCharacterTransform(allies[i].index, BattleDefine.WAVE_ALLY_POSITION[i], Quaternion.identity);

			// モデルサイズを変更
			CharacterModelController character = CharacterManager.Instance.GetCharacterModel(allies[i].index);
			// Allies are scaled to 0.7 at fixed positions from WAVE_ALLY_POSITION[i]; both it and
			// ALLY_DELAY_TIME need an entry for every ally slot.
			character.SetModelScale(Vector3.one * 0.7f);
			character.SwitchMesh(CharacterPartsMeshType.LOD);

			if (allies[i].isAlive)
			{
				float motionLength = BattleCharacterModelManager.Instance.PlayCharacterMotion(
					allies[i],
					BattleResourceManager.CharacterMotionType.APPROACH,
					0f,
					BattleDefine.ALLY_DELAY_TIME[i]
				);

				maxMotionLength = Mathf.Max(maxMotionLength, motionLength - BattleDefine.ALLY_DELAY_TIME[i]);
			}
		}

		// カメラ演出
		MotionDefine cameraMotion = BattleResourceManager.Instance.GetMotionDefine(BattleResourceManager.CameraMotionType.APPROACH);
		// The camera starts from the idle base position with no rotation before the shared
		// approach camera motion plays.
		GameCameraController.Instance.basePosition = BattleDefine.IDLE_CAMERA_BASE_POSITION;
		GameCameraController.Instance.baseRotation = Quaternion.identity;
		GameCameraController.Instance.PlayMotion(cameraMotion);

		float startTime = Time.time;

		// Measured from the camera motion's start, so the fade-in and wave panel time counts
		// toward cameraMotion.length.
		IEnumerator waitForEndCamera = new WaitWhile(() => Time.time - startTime < cameraMotion.length);

		yield return BattleUIManager.Instance.FadeIn(Color.black, 0.3f).WaitForCompletion();

		yield return this.StartCoroutine(BattleUIManager.Instance.GetWavePanel().ShowWave(isBossWave, currentWaveIndex, allWaveCount));

		// モーションの終了
		yield return waitForEndCamera;
	}

	/// <summary>特異演出</summary>
	private class UniqueWaveAnimation
	{
		/// <summary>
		/// Pairs a boss with the camera-bearing approach motion found for it, so the unique path
		/// plays that exact motion without another lookup.
		/// </summary>
		public UniqueWaveAnimation(BattleCharacterInfo character, MotionDefine motion)
		{
			this.Character = character;
			this.Motion = motion;
		}

		/// <summary>キャラクター情報</summary>
		public BattleCharacterInfo Character { get; private set; }

		/// <summary>モーション</summary>
		public MotionDefine Motion { get; private set; }
	}
}
