/*
 * Plays the revival presentation for characters brought back by a battle continue: one shared
 * effect at the centre of all their models, a sound, then each model's rebirth motion followed by
 * a delayed switch to an idle motion. Execute runs _Execute as a coroutine on this component.
 * _PlayContinueEffects yields until the effect has started or failed, then for the longest rebirth
 * motion. _TearDown removes only this component.
 */
using TalsaRa;
using Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>バトルコンティニューフェーズ</summary>
public partial class BattleContinuePhase : MonoBehaviourExtend
{
	/// <summary>バトルコンティニューフェーズの実行</summary>
	public YieldInstruction Execute(BattleWave wave, BattleExecuteInfo executeInfo, Action checksumAction, Action updatesumAction)
	{
		// The returned Coroutine lets a caller yield until _Execute finishes; Unity stops it if
		// this component is destroyed or its GameObject is deactivated.
		return this.StartCoroutine(this._Execute(wave, executeInfo, checksumAction, updatesumAction));
	}

	private IEnumerator _PlayContinueEffects(List<BattleCharacterInfo> continueCharacterList)
	{
		// Null or empty input ends the coroutine at once, with no effect, sound or wait.
		if (continueCharacterList.IsNullOrEmpty())
		{
			yield break;
		}

		// 位置関係が必要なのでコピーして並べ替える
		List<BattleCharacterInfo> characterList = new List<BattleCharacterInfo>(continueCharacterList);

		// Sorts ascending by index, so indices 3, 1, 2 become 1, 2, 3; sorting the copy leaves the
		// caller's list order unchanged.
		characterList.Sort((BattleCharacterInfo c0, BattleCharacterInfo c1) => {
			return c0.index - c1.index;
		});

		// エフェクトの準備
		bool waitForPlayEffect = true;

		string assetBundleName = BattleUtility.GetEffectAssetBundleName(DalnomexResourceDefine.Effect.Battle.CONTINUE_ALL);

		// エフェクト再生位置のために全員の位置Getが必要
		CachingAssetBundleEffector.Instance.PrepareByEffectDefineId(assetBundleName, DalnomexResourceDefine.Effect.Battle.CONTINUE_ALL, delegate(bool isSuccess)
		{
			// A failed prepare clears the flag so the WaitWhile below does not wait for a play
			// that never starts.
			if (!isSuccess)
			{
				waitForPlayEffect = false;
				return;
			}

			// 全員の位置をまとめる
			List<Vector3> allPositionList = new List<Vector3>();

			foreach (BattleCharacterInfo character in characterList)
			{
				CharacterModelController model = BattleUtility.GetModel(character);

				// Missing models are skipped here, as in the motion loop below.
				if (model == null)
				{
					continue;
				}

				allPositionList.Add(model.transform.position);
			}

			CachingEffect.PlayArgs args = CachingEffectorHelper.CreatePlayArgsFrom(CachingAssetBundleEffector.Instance.GetLoadedDefine(DalnomexResourceDefine.Effect.Battle.CONTINUE_ALL), transformSafe, false);
			// The bone taken from the define is cleared, and the effect is placed at the centre of
			// the gathered model positions.
			args.targetBone = null;
			args.localPosition = BattleUtility.GetCenterPosition(allPositionList.ToArray());
			CachingAssetBundleEffector.Instance.PlayEffectByEffectDefineId(assetBundleName, DalnomexResourceDefine.Effect.Battle.CONTINUE_ALL, args, delegate(CachingEffect effect) {
				// Cleared whether or not an effect instance came back, so the coroutine resumes in
				// both cases; only a non-null effect is moved to layer 12.
				waitForPlayEffect = false;

				if (effect != null)
				{
					effect.SetLayer(12);
				}
			});
		});

		// Either callback clears this flag, and WaitWhile checks it once per frame.
		yield return new WaitWhile(() => {
			return waitForPlayEffect;
		});

		// 遅延は入れない
		BattleUtility.PlaySE(this, DalnomexResourceDefine.SE.Battle.CONTINUE);

		float maxMotionDuration = 0f;

		// キャラごとにモーション再生
		foreach (BattleCharacterInfo character in characterList)
		{
			// Local copy captured by the idle-motion lambda, which runs after this loop has moved
			// on.
			BattleCharacterInfo characterInfo = character;
			CharacterModelController model = BattleUtility.GetModel(characterInfo);

			if (model == null)
			{
				// 呼び出し中に死亡など変化する可能性があるため
				continue;
			}

			// モデルを表示
			model.SetModelActive(true);

			// 初期状態は白で始めておく
			model.color = Color.white;

			// 復帰モーション
			float motionDuration = BattleCharacterModelManager.Instance.PlayMotion(
				characterInfo,
				BattleResourceManager.CharacterMotionType.REBIRTH,
				null
			);

			// 復帰モーションの再生時間だけウエイトしてから待機モーションに切り替える
			Func<BattleResourceManager.CharacterMotionType> playMotion = (() =>
			{
				// Passed as a delegate, so the idle motion is picked whenever PlayMotionDelay
				// invokes it rather than at scheduling time.
				return AttachEffectManager.SelectIdleMotion(characterInfo);
			});

			BattleCharacterModelManager.Instance.PlayMotionDelay(characterInfo, playMotion, motionDuration, null);

			// Keeps the longest rebirth motion, e.g. 1.2 s and 1.8 s give 1.8 s; characters
			// skipped for a missing model add nothing, so with none left the final wait is zero.
			maxMotionDuration = Mathf.Max(maxMotionDuration, motionDuration);
		}

		yield return new WaitForSeconds(maxMotionDuration);
	}

	/// <summary>破棄処理</summary>
	private void _TearDown()
	{
		// Destroys only this component; its GameObject stays.
		GameObject.Destroy(this);
	}
}
