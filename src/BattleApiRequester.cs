/*
 * Sends the battle's revive and end requests to the server as coroutines and reports the result
 * through an optional bool callback. DoRevive and DoBattleEnd only start coroutines on this
 * component; DoBattleEnd sends arena battles to _DoArenaEnd and others to _DoQuestEnd. The quest
 * path builds per-wave enemy, ally and damage records from the execute info before sending. After
 * a successful end request, an action log of recorded skills is sent in a separate coroutine.
 * IsBattleEndRequested is set on the first end request and nothing here resets it.
 */
using Dalnomex.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using GameEnum;
using TalsaRa.Proteus;
using CAB.DTO;
using CAB;

#pragma warning disable 162
/// <summary>
/// バトルリクエスト
/// </summary>
public partial class BattleApiRequester : MonoBehaviour
{
	/// <summary>
	/// Set to true by DoBattleEnd before any validation, so it is true even when that call returned
	/// early on missing battle data.
	/// </summary>
	public bool IsBattleEndRequested { get; private set; }

	// リバイブ課金
	public YieldInstruction DoRevive(Game.BattleInfo battleInfo, Action<bool> onComplete = null)
	{
		// An inactive component can't start coroutines, so the callback gets false and the caller
		// receives null instead of a coroutine.
		if (!isActiveAndEnabled)
		{
			onComplete.InvokeSafe(false);
			return null;
		}

		return StartCoroutine(_DoRevive(battleInfo, onComplete));
	}

	private IEnumerator _DoRevive(Game.BattleInfo battleInfo, Action<bool> onComplete)
	{
		LoggerManager.logger.Log("DoRevive");
		// The first lambda accepts a response only when it and its consumptions are non-null. The
		// second reuses a revive cache key already saved in apiCacheInfo; when none is saved, it
		// records k's key string, persists the execute data and returns null.
		var connection = new ShopReviveConnection(Game.BattleDefine.ContinuePrice, battleInfo.fixedInfo.token, res => res != null && res.consumptions != null, k =>
		{
			if (battleInfo.executeInfo.apiCacheInfo == null) { Debug.LogError("battleInfo.executeInfo.apiCacheInfo == null"); return null; }
			if (!string.IsNullOrEmpty(battleInfo.executeInfo.apiCacheInfo.reviveCacheKey))
			{
				var key = new XCacheKey();
				return key.UpdateKey(battleInfo.executeInfo.apiCacheInfo.reviveCacheKey);
			}
			else
			{
				if (k != null)
				{
					battleInfo.executeInfo.apiCacheInfo.UpdateReviveCacheKey(k.KeyString);
					// The new key is written to storage at once; a failed save is only logged and
					// the revive request still goes ahead.
					if (!battleInfo.SaveExecuteData())
					{
						LoggerManager.logger.LogError("Game", "コンテ前セーブに失敗した。とてもまずい。");
					}
				}
				return null;
			}
		});
		yield return connection;

		if (!connection.IsSuccess)
		{
			LoggerManager.logger.Log("failed! DoRevive");
			onComplete.InvokeSafe(connection.IsSuccess);
			yield break;
		}
		LoggerManager.logger.Log("success! DoRevive");
		onComplete.InvokeSafe(connection.IsSuccess);
    }

	// クエスト終了 or 勝った場合は終了も
	public YieldInstruction DoBattleEnd(Game.BattleInfo battleInfo, Action<bool> onComplete = null)
	{
		// A repeat call only logs an error and then sends the end request again.
		if (IsBattleEndRequested) Debug.LogError("Already Battle Ended");
		IsBattleEndRequested = true;

		if (battleInfo == null || battleInfo.fixedInfo == null || battleInfo.executeInfo == null)
		{
			onComplete.InvokeSafe(false);
			return null;
		}

		if (battleInfo.fixedInfo.situation.battleType == BattleType.ARENA)
		{
			return StartCoroutine(_DoArenaEnd(battleInfo, onComplete));
		}

		return StartCoroutine(_DoQuestEnd(battleInfo, onComplete));
	}

	private IEnumerator _DoArenaEnd(Game.BattleInfo battleInfo, Action<bool> onComplete)
	{
		LoggerManager.logger.Log("DoArenaEnd");

		BattleEndType endStatus;
		// Checks run in this order: no enemy alive means WIN even if every ally also fell; then no
		// ally alive means LOSE; then no remaining turn means DRAW; anything else is an
		// interrupted battle, reported as LOSE.
		if (!battleInfo.executeInfo.HasAliveEnemy(0))
		{
			// 勝った
			endStatus = BattleEndType.WIN;
		}
		else if (!battleInfo.executeInfo.HasAliveAlly(0))
		{
			// 負けた
			endStatus = BattleEndType.LOSE;
		}
		else if (!Game.BattleUtility.HasNextTurn(battleInfo.executeInfo, battleInfo.fixedInfo))
		{
			// ターン切れになった
			endStatus = BattleEndType.DRAW;
		}
		else
		{
			// 中断
			endStatus = BattleEndType.LOSE;
		}

		ArenaEndConnection connection = new ArenaEndConnection(endStatus.ToString(), battleInfo.fixedInfo.token, battleInfo.fixedInfo.stageId, res => res != null && res != null);
		yield return connection;

		// Arena end data is stored before the success check, so it is updated from the
		// connection's DTOs even when the request failed.
		DalnomexDataManager.Instance.UpdateArenaEnd(
			new ArenaEndInfo(
				connection.responseDto,
				endStatus,
				connection.preDto,
				connection.missionCheck,
				battleInfo.fixedInfo.background,
				battleInfo.fixedInfo.characters,
				battleInfo.fixedInfo.loginTime));

		if (!connection.IsSuccess)
		{
			LoggerManager.logger.Log("filed! DoArenaEnd");
			onComplete.InvokeSafe(connection.IsSuccess);
			yield break;
		}
		LoggerManager.logger.Log("success! DoArenaEnd");
		onComplete.InvokeSafe(connection.IsSuccess);
		if (connection.IsSuccess)
		{
			// The action log is started only after onComplete has run.
			StartCoroutine(_SendActionLog(battleInfo));
		}
	}

	// クエスト終了 or 勝った場合は終了も
    private IEnumerator _DoQuestEnd(Game.BattleInfo battleInfo, Action<bool> onComplete)
    {
		LoggerManager.logger.Log("DoQuestEnd");

		// どんなステータスでも送れるクエスト終了用Info
		var waveResultInfos = new List<QuestEndWavesDto>();
		// Waves are visited from 0 up to and including waveCount, capped by MaxWaveCount and
		// stopping at the first null wave; for example, waveCount 2 visits waves 0, 1 and 2.
		for (int i = 0; i < Game.BattleDefine.MaxWaveCount; i++)
		{
			if (battleInfo.executeInfo.waveInfo.waveCount < i) break;
			Game.BattleWaveInfo waveInfo = battleInfo.executeInfo.waveInfo.GetWaveInfo(i);
			if (waveInfo == null) break;

			// enemyHpIndex counts only the non-null enemies of this wave, and enemyTokens maps
			// that position to the token of each target enemy; both restart for every wave.
			int enemyHpIndex = 0;
			Dictionary<int, string> enemyTokens = new Dictionary<int, string>();
			using (var etor = waveInfo.enemies.GetEnumerator())
			{
				while (etor.MoveNext())
				{
					var ene = etor.Current;
					if (ene == null) continue;

					WaveEnemiesDto waveDto = new WaveEnemiesDto();
					waveDto.wave_enemy_token = ene.token;
					waveDto.enemyid = ene.index;
					waveDto.tip = ene.isTipCount ? 1 : 0;
					// Each non-null enemy gets its own entry, identified by its token, which the
					// ally and damage passes below look up.
					waveResultInfos.Add(new QuestEndWavesDto() { wave = waveDto });
					if (ene.isTarget) enemyTokens[enemyHpIndex] = ene.token;
					enemyHpIndex++;
				}
			}
			
			using (var etor = waveInfo.allies.GetEnumerator())
			{
				while (etor.MoveNext())
				{
					var ally = etor.Current;
					if (ally == null) continue;

					// Find searches the entries of every wave collected so far and takes the first
					// whose enemy token matches; allies with no match are left out.
					var result = waveResultInfos.Find(x => x.wave.wave_enemy_token.Equals(ally.waveToken));
					if (result != null)
					{
						result.player_id.Add(ally.partyIndex.ToString());
						result.player_hp.Add(ally.currentHp);
						result.player_token.Add(ally.token);
					}
				}
			}


			using (var etor = waveInfo.battleEnemies.GetEnumerator())
			{
				while(etor.MoveNext())
				{
					var ene = etor.Current;
					if (ene == null) continue;

					// Battle enemies are matched to entries by token, then by ene.index against
					// the target positions recorded above. For example, index 2 matches only when
					// the third non-null enemy of this wave was a target; the target's token and
					// this enemy's current HP are then appended.
					var result = waveResultInfos.Find(x => x.wave.wave_enemy_token.Equals(ene.token));
					if (result != null)
					{
						// Enemies whose ene.index was not recorded for a target enemy above
						// are skipped.
						string enemyToken;
						if (enemyTokens.TryGetValue(ene.index, out enemyToken))
						{
							result.damaged_hps.Add(enemyToken);
							result.hp_damages.Add(ene.currentHp);
						}
					}
				}
			}


		}


		QuestEndConnection connection;
		if(battleInfo.fixedInfo.situation.battleType == BattleType.ARENA)
		{
			LoggerManager.logger.LogError("GACHA", "なんでアリーナでクエストに来たの？");
			yield break;
		}
		else
		{
			// The second argument is 0 when no ally is alive and 1 otherwise; auto mode is sent as
			// 1 or 0.
			connection = new QuestEndConnection(
				battleInfo.GetMasterId(),
				!battleInfo.executeInfo.HasAliveAlly(0) ? 0 : 1,
				GetBattleEndTypeForClient(battleInfo).ToString(),
				battleInfo.executeInfo.userPlayingInfo.useAutoMode ? 1 : 0,
				battleInfo.fixedInfo.ENEMY_HASH,
				battleInfo.fixedInfo.token,
				waveResultInfos.ToArray(),
				battleInfo.fixedInfo.stageId,
				(res, mission) => res != null && res.status != null);
		}
		
	
		yield return connection;

		if (!connection.IsSuccess)
		{
			LoggerManager.logger.Log("failed! DoQuestEnd");
			// The execute data is saved before the caller learns of the failure; the result of the
			// save is not checked.
			battleInfo.SaveExecuteData();

			onComplete.InvokeSafe(connection.IsSuccess);
			yield break;
		}

		LoggerManager.logger.Log("success! DoQuestEnd");
		onComplete.InvokeSafe(connection.IsSuccess);

		// 戦闘が成功した場合のみログを送信
		if (connection.IsSuccess)
		{
			// Waits one frame after onComplete; after that, only the host starts sending the
			// action log.
			yield return null;
			if (battleInfo.isHost)
			{
				StartCoroutine(_SendActionLog(battleInfo));
			}
		}
    }

	private IEnumerator _SendActionLog(Game.BattleInfo battleInfo)
	{
		LoggerManager.logger.Log("Start _SendActionLog");

		// A missing battle, execute info, recorder or user ends the coroutine without sending
		// anything.
		if (battleInfo == null || battleInfo.executeInfo == null || battleInfo.executeInfo.recorder == null || DalnomexDataManager.GetUser() == null)
		{
			yield break;
		}

		int usedAutoMode = battleInfo.executeInfo.userPlayingInfo.useAutoMode ? 1 : 0;

		// The three lists are filled together for each record, so index i in every array describes
		// the same skill use.
		int recordCount = battleInfo.executeInfo.recorder.skillRecordCount;
		List<string> skillIds = new List<string>(recordCount);
		List<int> skillWaves = new List<int>(recordCount);
		List<int> skillTargets = new List<int>(recordCount);
		foreach (var record in battleInfo.executeInfo.recorder.skillRecords)
		{
			skillIds.Add(record.skillId);
			skillWaves.Add(record.wave);
			skillTargets.Add(record.targetCategory);
		}

		ActionLog actionLog = ActionLogUtils.CreateBattleActionLog(battleInfo.fixedInfo.token, usedAutoMode,
			skillIds.ToArray(), skillWaves.ToArray(), skillTargets.ToArray());

		LoggerManager.logger.Log("AddActionLog");
		yield return StartCoroutine(PlatformConnectionManager.Instance.AddActionLog(actionLog, false));

		LoggerManager.logger.Log("End _SendActionLog");
	}
}
