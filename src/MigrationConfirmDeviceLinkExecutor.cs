/*
 * Runs the platform device link check as a coroutine on a component added to a given object, then
 * reports the resulting status to the caller's callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class MigrationConfirmDeviceLinkExecutor : MonoBehaviour {
    public static MigrationConfirmDeviceLinkExecutor Create(GameObject parent)
    {
        return parent.AddComponent<MigrationConfirmDeviceLinkExecutor>();
    }

    public void ExecuteConfirmDeviceLink(Action<NativePlatform.CheckAndDeviceLinkConnection.Status> callback)
    {
        StartCoroutine(_ExecuteConfirmDeviceLink(callback));
    }

    private IEnumerator _ExecuteConfirmDeviceLink(Action<NativePlatform.CheckAndDeviceLinkConnection.Status> callback)
    {
        bool isSuccess = false;
        NativePlatform.CheckAndDeviceLinkConnection.Status ConnectionStatus = NativePlatform.CheckAndDeviceLinkConnection.Status.NONE;
        // The status starts at NONE and changes only if the connection manager calls back. A
        // failure is logged, but the callback is still invoked with the last status.
        yield return StartCoroutine(Network.PlatformConnectionManager.Instance.CheckAndDeviceLink((e, status) =>
        {
            isSuccess = e;
            ConnectionStatus = status;
        }));

        if (!isSuccess)
        {
            Debug.LogError("_ExecuteConfirmDeviceLink fail");
        }
        TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(callback, ConnectionStatus);
    }
}
