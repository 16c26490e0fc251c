/*
 * Runs Google Play Games migration requests against SybeVik as connections that start when
 * constructed. Each request first asks Play Games for a server auth code through
 * CabSocialUtils.GetAuthInfo and passes that code to the matching SybeVik.GooglePlay call, so a
 * missing auth code ends in OnError before SybeVik is contacted. CabSocialBaseConnection shows the
 * network loading indicator on creation, and within this file hides it only when an error window
 * is shown. CabSocialUtils.Authenticate has to have activated PlayGamesPlatform before GetAuthInfo
 * runs, because GetAuthInfo casts Social.Active to that type.
 */
using System;
using System.Collections;
using Network;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using CAB.DTO;

namespace Network
{
public class CabSocialApplyMigrationConnection : CabSocialBaseConnection
{
	public CabSocialApplyMigrationConnection(Action<bool> onfinished, NextStepOnErrorHandler handler)
		: base(onfinished)
	{
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, false);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		// Two chained asynchronous steps, auth code then ApplyMigration; a failure at either step
		// goes straight to OnError.
		CabSocialUtils.GetAuthInfo((string authCode) => {
			CAB.SybeVik.GooglePlay.ApplyMigration(authCode, (string result) => {
				OnSuccess();
				UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, $"ApplyMigration success."));
			}, OnError);
		}, OnError);
	}
}


public class CabSocialRemoveMigrationConnection : CabSocialBaseConnection
{
	private bool _force;

	public CabSocialRemoveMigrationConnection(Action<bool> onfinished, NextStepOnErrorHandler handler, bool force = false)
		: base(onfinished)
	{
		this._force = force;
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, false);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		CabSocialUtils.GetAuthInfo((string authCode) => {
			CAB.SybeVik.GooglePlay.RemoveMigration(authCode, OnSuccess, OnError, _force);
		}, OnError);
	}
}

public class CabSocialCheckMigrationConnection : CabSocialBaseConnection
{
	/// <summary>
	/// Stays None until the check completes, and also stays None if the auth code or the check
	/// fails; after OnSuccess it holds Match, UserDiffer or NotFound, which tells callers what the
	/// success means.
	/// </summary>
	public CabSocialUtils.CoordinationState ResultState { get; private set; }

	public CabSocialCheckMigrationConnection(Action<bool> onfinished, NextStepOnErrorHandler handler)
		: base(onfinished)
	{
		ResultState = CabSocialUtils.CoordinationState.None;

		this._NextStepOnErrorHandler = handler;
		this.Execute(false, false);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		CabSocialUtils.GetAuthInfo((string authCode) => {
			CAB.SybeVik.GooglePlay.CheckMigration(authCode, () => {
				_ExecuteSuccess(OnSuccess);
			}, (CAB.DTO.Error error) => {
				_ExecuteError(error, OnSuccess, OnError);
			});
		}, OnError);
	}

	private void _ExecuteSuccess(Action OnSuccess)
	{
		ResultState = CabSocialUtils.CoordinationState.Match;
		OnSuccess();
		UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, "SybeVik.CheckGameMigration success."));
	}

	private void _ExecuteError(CAB.DTO.Error error, Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		string errorMessage = $"SybeVik.CheckGameMigration fail. domain:{error.domain}, code:{error.code}, message:{error.message}";
		UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.red, errorMessage));

		// Two known failures count as answers: they set ResultState and report success, so callers
		// must read ResultState to tell them apart from Match. The test is on error.message, not
		// error.code; for example, a message of "migration.notFound" gives NotFound, and any other
		// message goes to OnError.
		if (error.message == CabSocialUtils.ERROR_CODE_MIGRATION_USER_DIFFER)
		{
			ResultState = CabSocialUtils.CoordinationState.UserDiffer;
			OnSuccess();
		}
		else if (error.message == CabSocialUtils.ERROR_CODE_MIGRATION_NOT_FOUND)
		{
			ResultState = CabSocialUtils.CoordinationState.NotFound;
			OnSuccess();
		}
		else
		{
			OnError(error);
		}
	}
}

public class CabSocialCreateMigrationConnection : CabSocialBaseConnection
{
	private bool _overwrite;

	public CabSocialCreateMigrationConnection(Action<bool> onfinished, NextStepOnErrorHandler handler ,bool overwrite = false)
		: base(onfinished)
	{
		this._overwrite = overwrite;
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, false);
	}

	protected override void _ExecutePlatformConnect(Action OnSuccess, Action<CAB.DTO.Error> OnError)
	{
		CabSocialUtils.GetAuthInfo(authCode => {
			CAB.SybeVik.GooglePlay.CreateMigration(authCode, _overwrite, OnSuccess, OnError);
		}, OnError);
	}
}
/// <summary>
/// This class derives from PlatformConnection directly, so it shows no loading indicator and has no
/// signature-expiration retry. Execute is called from this constructor, before any subclass
/// constructor body runs.
/// </summary>
public abstract class CabSocialGetUserSignatureConnection : PlatformConnection
{
	public CabSocialGetUserSignatureConnection(Action<bool> onfinished, NextStepOnErrorHandler handler ,bool interrupt = false)
		: base(onfinished)
	{
		this._NextStepOnErrorHandler = handler;

		this.Execute(false, interrupt);

	}
}

public abstract class CabSocialBaseConnection : PlatformConnection
{
	public CabSocialBaseConnection(Action<bool> onfinished)
		: base(onfinished)
	{
		// Runs in the base constructor, so the indicator is already showing when a derived
		// constructor calls Execute.
		Loading.NetworkLoadingManager.Show();
	}

	/// <summary>
	/// Set to true when the error handler sees the signature-expiration code; nothing here clears
	/// it, so it stays true for the rest of this instance.
	/// </summary>
	public bool SignatureExpiration { get; private set; }

	protected override DalnomexConnectionError.ErrorResultHandler GetErrorResultHandler()
	{
		// A signature-expired code is flagged and downgraded to IgnoreError, so OnDalnomexError
		// retries instead of showing a dialog.
		return (string code) => {
			if (code == CabSocialUtils.ERROR_CODE_MIGRATION_SIGNATURE_EXPIRATION)
			{
				SignatureExpiration = true;
				return Network.ConnectionResult.IgnoreError;
			}
			return ConnectionResult.None;
		};
	}

	protected override IEnumerator OnDalnomexError(DalnomexConnectionError error)
	{
		DalnomexConnectionError.Display errorDisplay = error.GetDisplay();
		// Only IgnoreError is handled specially: it sets RETRY and leaves the loading indicator
		// showing for the retry. Every other result falls through, hides the indicator and opens a
		// window built from the display's title and message.
		switch (errorDisplay.Result)
		{
			case Network.ConnectionResult.IgnoreError:
				this.state = State.RETRY;
				yield break;
		}
		Loading.NetworkLoadingManager.Hide();
		this.CreateBackTitleWindow(errorDisplay.Title, errorDisplay.Message);
		yield break;
	}
}

public class CabSocialUtils
{
	public enum CoordinationState
	{
		None,
		Match,
		UserDiffer,
		NotFound
	}

	public const string ERROR_CODE_MIGRATION_USER_DIFFER = "migration.userDiffer";
	public const string ERROR_CODE_MIGRATION_NOT_FOUND = "migration.notFound";
	public const string ERROR_CODE_MIGRATION_SIGNATURE_EXPIRATION = "migration.verificationFailed";

	public static bool IsLogin {
		get {
			return UnityEngine.Social.localUser.authenticated;
		}
	}

	public static void Authenticate(Action callback, Action<CAB.DTO.Error> errorCallback)
	{
		PlayGamesClientConfiguration.Builder builder = new PlayGamesClientConfiguration.Builder();
		
		PlayGamesClientConfiguration config = builder.Build();
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate();

		// The outcome comes only through this callback; a failed sign-in becomes an Error with
		// code 0, so it follows the same error-callback path as SybeVik failures.
		UnityEngine.Social.localUser.Authenticate((bool success) => {
			if (success)
			{
				UnityEngine.Debug.Log("Social.localUser.Authenticate success.");
				callback();
			}
			else
			{
				UnityEngine.Debug.Log("Social.localUser.Authenticate failed..");
				var error = new CAB.DTO.Error(0, "Failed to authenticate");
				errorCallback(error);
			}
		});
	}

	public static void GetAuthInfo(Action<string> callback, Action<CAB.DTO.Error> errorCallback)
	{
		((PlayGamesPlatform)UnityEngine.Social.Active).GetServerAuthCode((CommonStatusCodes code, string result) => {
			if (string.IsNullOrEmpty(result))
			{
				UnityEngine.Debug.LogError("PlayGamesPlatform.GetServerAuthCode Error! - AuthCode is empty.");
				var error = new CAB.DTO.Error(0, "AuthCode is empty");
				errorCallback(error);
			}
			else
			{
				UnityEngine.Debug.Log(TalsaRa.TextUtility.GetUnityColorString(UnityEngine.Color.green, "PlayGamesPlatform.GetServerAuthCode success."));
				callback(result);
			}
		});
	}
}
}
