/*
 * Drives a quest result panel that shows one module per party slot. Setup pairs each module with
 * the battle member at the same index, gives null to slots beyond the list or without a member,
 * and hides the execute button. ExecuteMemberGrowth then starts every filled module's animation
 * coroutine at once, counts their completion callbacks, and waits until all have reported. Looping
 * sound effects play during that wait only when a non-supporter's experience or intimacy changed.
 * Enable and Disable show or hide the panel.
 */
using TalsaRa;


using Network;

using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;

namespace Home.Quest{
	public class QuestMemberResultContent : MonoBehaviourExtend {
		[SerializeField] private UIPanel uiPanel;
		[SerializeField] private DalnomexButtonBase executeButton;
		[SerializeField] private BattleResultDisplayBase battleResultDisplay;
		[SerializeField] private List<QuestMemberResultModule> members;

		public UIPanel panel {
			get {
				return uiPanel;
			}
		}

		public void Setup(List<BattleEndMemberInfo> battleMembers) {
			for (var index = 0 ; index < members.Count ; index++) {
				// Initialize runs on every module before SetUp, including empty slots.
				members[index].Initialize();

				if (battleMembers.Count <= index || battleMembers[index] == null) {
					//サポートなし
					members[index].SetUp(null);
					continue;
				}

				members[index].SetUp(battleMembers[index]);
			}

			// With no callback, this hides the execute button and clears its click handler.
			SetExecuteButtonAction();
		}

		public IEnumerator ExecuteMemberGrowth(List<BattleEndMemberInfo> battleMembers) {
			int targets     = 0;
			int completes   = 0;
			bool isPlaySE = false;

			for (var index = 0 ; index < members.Count ; index++) {
				if (battleMembers.Count <= index || battleMembers[index] == null) {
					//サポートなし
					continue;
				}

				if (!battleMembers[index].isSupporter){
					// Supporters never start the sounds. For example, a member whose exp goes from
					// 100 to 140 starts them, while one with both values unchanged does not.
					if (battleMembers[index].expAfter.current != battleMembers[index].expBefore.current || battleMembers[index].intimacyAfter.current != battleMembers[index].intimacyBefore.current){
						isPlaySE = true;
					}
				}

				StartCoroutine(members[index].Execute(battleMembers[index],
					()=>{
						completes++;
					}
				));
				targets++;
			}

			if (isPlaySE){
				// The channel numbers 12 and 13 must match the ones passed to StopLoopSE below.
				battleResultDisplay.PlayLoopSE(DalnomexResourceDefine.SE.Common.FIGURE, 12);
				battleResultDisplay.PlayLoopSE(DalnomexResourceDefine.SE.Common.GAUGE, 13);
			}

			// With zero filled slots, targets and completes are both 0, so this wait ends at once.
			yield return new WaitUntil(()=>{return (targets == completes);});

			if (isPlaySE){
				battleResultDisplay.StopLoopSE(12);
				battleResultDisplay.StopLoopSE(13);
			}
		}

		public void SetExecuteButtonAction(Action callback = null) {
			executeButton.gameObject.SetActive(callback != null);
			executeButton.onClick = callback;
		}

		public void EndTask() {
			foreach(var m in members){
				m.EndTask();
			}
		}

		public void Disable() {
			this.panel.alpha = 0;
			this.panel.enabled = false;
		}

		public void Enable() {
			this.panel.alpha = 1;
			this.panel.enabled = true;
		}
	}
}
