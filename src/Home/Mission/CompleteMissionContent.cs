/*
 * Wraps one mission entry made of a common cell and a completion cell, showing or hiding both
 * together and fading the shared container to match. SetView fills both cells from the same
 * mission info and passes the completion cell's button tap to the caller with the button's
 * transform.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using GameEnum;
using static DalnomexCommonAnimation;
using Network;
using UnityEngine;

namespace Home.Mission {
	public class CompleteMissionContent : MonoBehaviourExtend {
		[SerializeField] MissionCellCommon _cellCommon;
		[SerializeField] MissionCellComplete _cellComplete;
		[SerializeField] UIWidget _container;

		public CompleteMissionContent() : base() {
		}

		public void SetActive(bool active) {
			_cellCommon.SetActive(active);
			_cellComplete.SetActive(active);
			if (active) {
				OpenContent();
			} else {
				CloseContent();
			}
		}

		public void SetView(MissionListDetailInfo info, Action<MissionListDetailInfo, Transform> callback, string term = "", bool forceCleared = false) {
			// The closure captures this info, so each SetView replaces the previous handler.
			_cellComplete.callback = delegate {
				callback.InvokeSafe(info, _cellComplete.thumbTransform);
			};
			_cellCommon.UpdateCellView(info);
			_cellComplete.UpdateCellView(info, forceCleared);
			_cellComplete.SetTerm(term);
		}

		public void OpenContent() {
			CommonTransition.FadeIn(_container).Play();
		}

		public void CloseContent() {
			CommonTransition.FadeOut(_container).Play();
		}

		public void ChangeButtonView() {
			_cellComplete.ChangeButtonView();
		}
	}
}
