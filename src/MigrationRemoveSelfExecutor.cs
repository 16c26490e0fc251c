/*
 * Adds itself to a given object and runs the removal of the self migration key as a coroutine.
 * When the removal finishes it reports success or failure to the callback, and it also logs any
 * failure.
 */
using System;
using System.Collections;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using UnityEngine;

public class MigrationRemoveSelfExecutor : MonoBehaviour {
	public MigrationRemoveSelfExecutor() : base() {
	}

	public static MigrationRemoveSelfExecutor Create(GameObject parent) {
		return parent.AddComponent<MigrationRemoveSelfExecutor>();
	}

	public void ExecuteRemoveSelf(Action<bool> callback) {
		StartCoroutine(_ExecuteRemoveSelf(callback));
	}

	IEnumerator _ExecuteRemoveSelf(Action<bool> callback) {
		var isSuccess = false;
		yield return StartCoroutine(PlatformConnectionManager.Instance.RemoveSelfMigrationKey(e => { isSuccess = e; }));
		if (!isSuccess) {
			Debug.LogError("_ExecuteRemoveSelf fail");
		}

		callback.InvokeSafe(isSuccess);
	}
}
