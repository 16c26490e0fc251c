/*
 * Wraps single SybeVik user-token and device-link operations as PlatformConnection subclasses, one
 * operation per class. Each constructor stores the error handler and then calls Execute, so
 * creating an instance is what starts the request, and the handler has to be assigned before that
 * call. The base class then calls _ExecutePlatformConnect with success and error callbacks, and
 * each override passes the SybeVik outcome to them. Operations with asynchronous SybeVik callbacks
 * report their result from those callbacks, while the ones called without callbacks report success
 * as soon as the call returns.
 */
using System;
using Network;
using GooglePlayGames;

namespace Network
{
public class CabPurgeUserTokenConnection : PlatformConnection
{
	public CabPurgeUserTokenConnection(Action<bool> onfinished, NextStepOnErrorHandler handler, bool interrupt)
		: base(onfinished)
	{
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, interrupt);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		// PurgeUserToken takes no callbacks, so success is reported right after it returns and no
		// path here reaches OnError.
		CAB.SybeVik.PurgeUserToken();
		OnSuccess();
		UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, "SybeVik.PurgeUserToken success."));
	}
}

public class CabRemoveAllMigrationKeyConnection : PlatformConnection
{
	public CabRemoveAllMigrationKeyConnection(Action<bool> onfinished, NextStepOnErrorHandler handler, bool interrupt = false)
			: base(onfinished)
	{
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, interrupt);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		// RemoveAll is asynchronous: OnSuccess or OnError fires only from its callbacks, so this
		// method returns before the outcome is known.
		CAB.SybeVik.DeviceLink.RemoveAll(() => {
			OnSuccess();
			UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, "SybeVik.DeviceLink.RemoveAll success."));
		}, (CAB.DTO.Error error) => {
			OnError(error);
			string errorMessage = string.Format("SybeVik.DeviceLink.RemoveAll fail. domain:{0}, code:{1}, message:{2}", error.domain, error.code, error.message);
			UnityEngine.Debug.LogError(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, errorMessage));
		});
	}
}

public class CabRemoveSelfMigrationKeyConnection : PlatformConnection
{
	public CabRemoveSelfMigrationKeyConnection(Action<bool> onfinished, NextStepOnErrorHandler handler, bool interrupt = false)
			: base(onfinished)
	{
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, interrupt);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		// Like PurgeUserToken, RemoveSelf is called without callbacks, so OnSuccess runs as soon
		// as it returns.
		CAB.SybeVik.DeviceLink.RemoveSelf();
		OnSuccess();
		UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, "SybeVik.DeviceLink.RemoveSelf success."));
	}
}

public class CabResetUserTokenConnection : PlatformConnection
{
	/// <summary>
	/// Unlike the device-link connections, interrupt has no default here, so every caller must pass
	/// it.
	/// </summary>
	public CabResetUserTokenConnection(Action<bool> onfinished, NextStepOnErrorHandler handler, bool interrupt)
		: base(onfinished)
	{
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, interrupt);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		// The userToken handed to the success callback is not stored; callers only learn that the
		// reset succeeded.
		CAB.SybeVik.ResetUserToken((string userToken) => {
			OnSuccess();
			UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, "SybeVik.ResetUserToken success."));
		}, (CAB.DTO.Error error) => {
			OnError(error);
			string errorMessage = string.Format("SybeVik.ResetUserToken fail. domain:{0}, code:{1}, message:{2}", error.domain, error.code, error.message);
			UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.red, errorMessage));
		});
	}
}

public class CabSwitchToActiveConnection : PlatformConnection
{
	public CabSwitchToActiveConnection(Action<bool> onfinished, NextStepOnErrorHandler handler, bool interrupt = false)
			: base(onfinished)
	{
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, interrupt);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, "SybeVik.DeviceLink.SwitchToActive try."));

		// SwitchToActive also returns a user token that is dropped here; only the success or
		// failure signal reaches the base class.
		CAB.SybeVik.DeviceLink.SwitchToActive((string userToken) => {
			UnityEngine.Debug.Log("SwitchToActive.callback.userToken received.");
			OnSuccess();

			UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, "SybeVik.DeviceLink.SwitchToActive success."));
		}, (CAB.DTO.Error error) => {
			OnError(error);
			string errorMessage = string.Format("SybeVik.DeviceLink.SwitchToActive fail. domain:{0}, code:{1}, message:{2}", error.domain, error.code, error.message);
			UnityEngine.Debug.LogError(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, errorMessage));
		});
	}
}
}
