/*
 * Backs an SRDebugger options tab that shows the device id, user token, user id and user name.
 * Each time the tab is enabled, the controller copies the current values into the shared
 * DebugUserInfoOptions singleton. The options object shows each value read-only, next to an action
 * that writes it to UniCopipe.Value.
 */
using System.ComponentModel;
using TalsaRa;
using CAB;

namespace SRDebuggerExtension
{
	public class DebugUserTabController : AbstCustomOptionsTabController
	{
		public DebugUserTabController() { }

		public override ICustomOptions Config
		{
			get { return CustomOptionsSingleton<DebugUserInfoOptions>.Instance; }
		}

		void OnEnable()
		{
			CustomOptionsSingleton<DebugUserInfoOptions>.Instance._device = SybeVik.DeviceId;
			CustomOptionsSingleton<DebugUserInfoOptions>.Instance._token = SybeVik.UserToken;

			// Without a loaded user, only the device id and token are refreshed. User id and name
			// keep whatever values an earlier enable stored.
			if (DalnomexDataManager.GetUser () == null) {
				return;
			}
			
			CustomOptionsSingleton<DebugUserInfoOptions>.Instance._userId = DalnomexDataManager.GetUser ().userId;
			CustomOptionsSingleton<DebugUserInfoOptions>.Instance._userName = DalnomexDataManager.GetUser ().name;
		}
	}

	public class DebugUserInfoOptions : CustomOptionsSingleton<DebugUserInfoOptions>
	{
		public string _token;
		public string _device;
		public string _userId;
		public string _userName;

		/// <summary>
		/// Each category pairs a read-only value, sorted 0 with an empty display name, with its
		/// copy action sorted 1.
		/// </summary>
		[Category("User Token")]
		[SROptions.Sort(0)][SROptions.DisplayName("")]
		public string UserToken { get { return _token; } }

		[Category("User Token")]
		[SROptions.Sort(1)][SROptions.DisplayName("コピー")]
		public void CopieToken() {
			UniCopipe.Value = _token;
		}

		[Category("Device ID")]
		[SROptions.Sort(0)][SROptions.DisplayName("")]
		public string DeviceId { get { return _device; } }

		[Category("Device ID")]
		[SROptions.Sort(1)][SROptions.DisplayName("コピー")]
		public void CopieDevice() {
			UniCopipe.Value = _device;
		}

		[Category("User ID")]
		[SROptions.Sort(0)][SROptions.DisplayName("")]
		public string UserId { get { return _userId; } }

		[Category("User ID")]
		[SROptions.Sort(1)][SROptions.DisplayName("コピー")]
		public void CopieUserId() {
			UniCopipe.Value = _userId;
		}

		[Category("User Name")]
		[SROptions.Sort(0)][SROptions.DisplayName("")]
		public string UserName { get { return _userName; } }

		[Category("User Name")]
		[SROptions.Sort(1)][SROptions.DisplayName("コピー")]
		public void CopieUserName() {
			UniCopipe.Value = _userName;
		}

	}
}
