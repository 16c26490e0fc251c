/*
 * Drives a story quest end against the server. It awaits the title task, login and quest start in
 * that order. It then turns the enemy waves in the stored quest start info into end-wave DTOs that
 * hold only enemy ids. Finally it sends a quest end connection with fixed numeric values, logs the
 * response as formatted JSON, and logs whether the connection succeeded.
 */
using UnityEngine;
using System.Collections;
using GameEnum;
using Network;
using System.Collections.Generic;
using DebugUtil;
using Dalnomex.Api;

namespace Sandbox
{
	public class BattleEndTest : MonoBehaviour
	{
		public BattleDebugStarter starter;

		private IEnumerator Start()
		{
			yield return DebugAPIRequestUtil.TitleTask(this);
			yield return starter.Login();
			yield return starter.StartQuest(BattleType.STORY);

			// Waits one frame after the quest starts, before the quest start info is read.
			yield return 0;

			var info = DalnomexDataManager.GetQuestStartinfo();
			List<QuestEndWavesDto> endWaves = new List<QuestEndWavesDto>();
			foreach (var wave in info.enemyWaves) {
				var waveDto = new QuestEndWavesDto();
				waveDto.enemies = new List<string>();
				foreach (var enemy in wave.enemies) {
					waveDto.enemies.Add(enemy.enemyId);
				}
				endWaves.Add(waveDto);
			}

			var conn = new QuestEndConnection(
				info.stageId,
				info.token,
				endWaves,
				10,
				3,
				5,
				0,
				0,
				0,
				new List<int>(),
				0,
				(QuestEndResponseDto response, MissionCheckResponseDto mission) => {
					var str = JsonFx.Json.JsonWriter.Serialize(response);
					str = JsonHelper.FormatJson(str);
					Debug.Log(str);
					return response != null;
				},
				null
			);

			yield return conn;

			Debug.Log(conn.IsSuccess);
		}
	}
}
