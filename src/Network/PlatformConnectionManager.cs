using System;
using System.Collections;
using TalsaRa;
using CAB.DTO;

namespace Network
{
	/// <summary>
	/// Runs the platform SDK steps (account, migration, device link, shop, action logs) as
	/// coroutines: each runs its platform connections in turn and reports success to its callback.
	/// </summary>
	public class PlatformConnectionManager : MonoBehaviourExtendSingleton<PlatformConnectionManager>
	{
		/// <summary>
		/// The SDK settings asset (Resources/CAB/Settings).
		/// </summary>
		public CAB.Settings Settings
		{
			get { return UnityEngine.Resources.Load<CAB.Settings>(CAB.SybeVik.SETTINGS_ASSET); }
		}

		public CAB.Environment Environment { get { return CAB.Environment.Production; } }

		/// <summary>
		/// Initializes the SDK and makes sure the device has a user token (checks it, or creates one
		/// when there is none).
		/// </summary>
		public IEnumerator SetupUser(Action<bool> onFinished, bool force)
		{
			bool success = false;
			yield return new CabInitConnection(e => success = e, null);
			if (success)
			{
				if (force || string.IsNullOrEmpty(CAB.SybeVik.UserToken))
				{
					yield return new CabCreateUserTokenConnection(e => success = e, null);
				}
				else
				{
					yield return new CabCheckUserTokenConnection(e => success = e, null);
				}
			}
			onFinished(success);
		}

		/// <summary>
		/// Checks the device's user token before the game logs in.
		/// </summary>
		public IEnumerator PreLogin(Action<bool> onFinished)
		{
			bool success = false;
			yield return new CabCheckUserTokenConnection(e => success = e, null);
			onFinished(success);
		}

		/// <summary>
		/// Finishes the store purchases left unfinished (server-side purchase recovery).
		/// </summary>
		public IEnumerator Recovery(Action<bool> onFinished)
		{
			bool success = false;
			yield return new CabInitServersidePurchaseConnection(e => success = e, null, null);
			onFinished(success);
		}

		/// <summary>
		/// Reads the store's products before the shop opens.
		/// </summary>
		public IEnumerator SetupShop(Action<bool> onFinished)
		{
			bool success = false;
			yield return new CabGetProductsConnection(e => success = e, null);
			onFinished(success);
		}

		/// <summary>
		/// Sends an action log; with certify the step waits for the SDK's answer.
		/// </summary>
		public IEnumerator AddActionLog(ActionLog log, bool certify = false, Action<bool> onFinished = null)
		{
			bool success = false;
			yield return new CabAddActionLogConnection(e => success = e, log, certify);
			if (onFinished != null)
			{
				onFinished(success);
			}
		}

		public IEnumerator GetUserIdHash(Action<bool, IUserIdHash> onFinished)
		{
			bool success = false;
			var connection = new CabGetUserIdHashConnection(e => success = e, null);
			yield return connection;
			onFinished(success, connection.UserIdHash);
		}

		/// <summary>
		/// Checks the migration key; when that fails, links this device and makes a new key.
		/// </summary>
		public IEnumerator CheckAndDeviceLink(Action<bool, NativePlatform.CheckAndDeviceLinkConnection.Status> onFinished)
		{
			bool checkSuccess = false;
			yield return new CabCheckMigrationKeyConnection(e => checkSuccess = e, null);
			if (checkSuccess)
			{
				onFinished(true, NativePlatform.CheckAndDeviceLinkConnection.Status.SUCCESS_ALL);
				yield break;
			}

			bool linkSuccess = false;
			yield return new CabDeviceLinkAddSelfConnection(e => linkSuccess = e, null);
			onFinished(linkSuccess, linkSuccess ? NativePlatform.CheckAndDeviceLinkConnection.Status.SUCCESS_ALL : NativePlatform.CheckAndDeviceLinkConnection.Status.FAILURE_CREATE_MIGRATION_KEY);
		}

		public IEnumerator CreateDeviceToken(IDeviceLinkInfo deviceLinkInfo, Action<bool> onFinished)
		{
			bool success = false;
			yield return new CabCreateMigrationTokenConnection(deviceLinkInfo, e => success = e, null);
			onFinished(success);
		}

		public IEnumerator ApplyMigrationToken(IDeviceLinkInfo deviceLinkInfo, Action<bool> onFinished)
		{
			bool success = false;
			yield return new CabApplyMigrationTokenConnection(deviceLinkInfo, e => success = e, null);
			onFinished(success);
		}

		public IEnumerator RemoveSelfMigrationKey(Action<bool> onFinished)
		{
			bool success = false;
			yield return new CabRemoveSelfMigrationKeyConnection(e => success = e, null);
			onFinished(success);
		}

		public IEnumerator CreateAccountMigration(IAccountMigrationInfo accountMigrationInfo, Action<bool> onFinished)
		{
			bool success = false;
			yield return new CabCreateAccountMigrationConnection(accountMigrationInfo, e => success = e, null);
			onFinished(success);
		}

		public IEnumerator ApplyAccountMigration(IAccountMigrationInfo accountMigrationInfo, Action<bool> onFinished)
		{
			bool success = false;
			yield return new CabApplyAccountMigrationConnection(accountMigrationInfo, e => success = e, null);
			onFinished(success);
		}
	}
}
