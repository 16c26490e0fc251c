/*
 * Static coroutines that run debug API sequences and report a single bool through onComplete.
 * TitleTask runs the startup chain in this order: user setup, pre-login, login, recovery, then the
 * title request. It stops and reports false at the first step that fails. StartQuest and
 * StartArena first require a loaded user, then send a start request. On a non-null response, their
 * success callbacks store a QuestStartInfo and save battle data built from it. TitleTask needs a
 * MonoBehaviour to host its nested coroutines, so the caller must keep that object alive until the
 * task finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using Dalnomex.Api;
using System;

namespace DebugUtil
{
	public static class DebugAPIRequestUtil
	{
		/// <summary>
		/// アプリケーション立ち上げ直後にてよく呼ぶ流れ。
		/// </summary>
		public static IEnumerator TitleTask (MonoBehaviour executor, Action<bool> onComplete = null)
		{
			var soundSetting = DalnomexDataManager.GetLocalSetting ();
			SoundManager.SetUpGlovalVolume (soundSetting.bgmVolume, soundSetting.seVolume, soundSetting.voiceVolume);
			bool isSuccess = false;
			yield return executor.StartCoroutine (PlatformConnectionManager.Instance.SetupUser (e => isSuccess = e, false));
			if (!isSuccess) {
				Debug.LogError ("isSuccess == false", executor);
				onComplete.InvokeSafe (isSuccess);
				yield break;
			}

			// The flag is reset before each step so that a step whose callback never fires is
			// treated as a failure.
			isSuccess = false;
			yield return executor.StartCoroutine (PlatformConnectionManager.Instance.PreLogin (e => isSuccess = e));
			if (!isSuccess) {
				Debug.LogError ("isSuccess == false", executor);
				onComplete.InvokeSafe (isSuccess);
				yield break;
			}

			TitleConnection titleConnection = null;
			// Only the construction of TitleConnection runs on a thread-pool thread. Meanwhile,
			// login and recovery proceed on the main thread. The instance comes back through the
			// captured local, which the wait loop below polls each frame. Execute is then called
			// on the main thread.
			ThreadPool.QueueUserWorkItem (state => {
				titleConnection = new TitleConnection ();
			});

			LoginConnection login = new LoginConnection ();
			yield return login;
			if (!login.IsSuccess) {
				Debug.LogError ("login.IsSuccess == false", executor);
				onComplete.InvokeSafe (false);
				yield break;
			}

			isSuccess = false;
			yield return executor.StartCoroutine (PlatformConnectionManager.Instance.Recovery (e => isSuccess = e));
			if (!isSuccess) {
				Debug.LogError ("login.IsSuccess == false", executor);
				onComplete.InvokeSafe (isSuccess);
				yield break;
			}

			// The common SE group load is fired without waiting for it. Its outcome is only logged
			// on failure and does not affect onComplete.
			DalnomexResourceManager.Instance.EternalLoad<AudioGroupDefine> (DalnomexResourceDefine.SE.Common.ASSET_NAME, DalnomexResourceDefine.SE.Common.ASSET_NAME, (success, asset) => {
				if (success)
					SoundManager.LoadSEGroup (asset);
				else
					Debug.LogWarning ("Load Faild:" + DalnomexResourceDefine.SE.Common.ASSET_NAME);
			});

			// Titleだけ重いので他の処理を先に進める
			while (titleConnection == null) {
				yield return null;
			}
			titleConnection.Execute ();
			yield return titleConnection;
			yield return titleConnection;

			yield return 0;
			// All earlier failures have already returned, so the final result depends only on the
			// title request.
			onComplete.InvokeSafe (titleConnection.IsSuccess);
		}

		public static IEnumerator StartQuest (string stageId, GameEnum.DeckType deckType, string supporterId, Action<bool> onComplete = null)
		{
			if (DalnomexDataManager.GetUser () == null) {
				Debug.LogError ("DalnomexDataManager.GetUser () == null");
				onComplete.InvokeSafe (false);
				yield break;
			}

			// An empty supporter id is normalised to null, so "" and null are sent the same way.
			supporterId = (!string.IsNullOrEmpty (supporterId)) ? (supporterId) : null;
			QuestStartConnection conn = new QuestStartConnection (stageId, deckType.ToString (), supporterId,
				successFunc : dto => {
					if (dto == null) {
						DalnomexDataManager.Instance.UpdateQuestStart (null);
						return false;
					} else {
						QuestStartInfo questStart = new QuestStartInfo (stageId).SetByResponse (dto);
						DalnomexDataManager.Instance.UpdateQuestStart (questStart);
						Game.BattleDataBuilder builder = new Game.BattleDataBuilder ();
						DalnomexDataManager.SaveBattleFixedData (builder.Build (questStart));
						return true;
					}
				}
			);
			yield return conn;
			if (!conn.IsSuccess) {
				Debug.LogError ("error...");
			}
			onComplete.InvokeSafe (conn.IsSuccess);
		}

		public static IEnumerator StartArena (string rivalId, Action<bool> onComplete = null)
		{
			if (DalnomexDataManager.GetUser () == null) {
				Debug.LogError ("DalnomexDataManager.GetUser () == null");
				onComplete.InvokeSafe (false);
				yield break;
			}

			bool success = false;
			// _ArenaStart is yielded as a nested coroutine, so success is assigned before
			// onComplete is invoked.
			yield return _ArenaStart (rivalId, (isSuccess) => {
				success = isSuccess;
			});
			onComplete.InvokeSafe (success);
		}

		/// <summary>
		/// Requests GameDefine.ARENA_RIVAL_COUNT rivals and skips null entries. The list is passed
		/// to onComplete even when the request fails, so it may then be empty or partial.
		/// </summary>
		private static IEnumerator _GetRivals (Action<List<ArenaRivalInfo>> onComplete)
		{
			List<ArenaRivalInfo> rivalList = new List<ArenaRivalInfo>();
			ArenaGetRivalsConnection getRivalsConnection = new ArenaGetRivalsConnection (GameDefine.ARENA_RIVAL_COUNT,
				successFunc: dto => {
					if (dto == null) {
						return false;
					}

					if (dto.rivals != null) {
						foreach (ArenaGetRivalsRivalsResponseData response in dto.rivals) {
							if (response == null) {
								continue;
							}
							Debug.Log (string.Format("RIVAL({0}): {1}", response.user_id, response.name));
							rivalList.Add (new ArenaRivalInfo(response));
						}
					}

					return true;
				});
			yield return getRivalsConnection;
			if (!getRivalsConnection.IsSuccess) {
				Debug.LogError ("ArenaGetRivalsConnection error");
			}
			onComplete.InvokeSafe (rivalList);
		}

		/// <summary>
		/// Always uses DECK1. Unlike StartQuest, a null response leaves the previously stored quest
		/// start untouched.
		/// </summary>
		private static IEnumerator _ArenaStart (string rivalId, Action<bool> onComplete)
		{
			ArenaStartConnection connection = new ArenaStartConnection (rivalId, GameEnum.DeckType.DECK1.ToString (),
				successFunc: dto => {
					if (dto == null) {
						return false;
					} else {
						QuestStartInfo arenaStart = QuestStartInfo.CreateByRivalId (rivalId).SetByResponse (dto);
						DalnomexDataManager.Instance.UpdateQuestStart (arenaStart);
						Game.BattleDataBuilder builder = new Game.BattleDataBuilder ();
						DalnomexDataManager.SaveBattleFixedData (builder.Build (arenaStart));
						return true;
					}
				});
			yield return connection;

			onComplete.InvokeSafe (connection.IsSuccess);
		}
	}
}
