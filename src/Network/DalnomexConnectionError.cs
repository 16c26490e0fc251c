using System;
using TalsaRa;

namespace Network
{
	/// <summary>
	/// An error of a connection, from the server's ErrorDto, a platform error or a client-side code,
	/// and what to show for it: the title, message and result that the handlers (or the defaults)
	/// give for its code.
	/// </summary>
	public class DalnomexConnectionError
	{
		public delegate string ErrorTitleHandler(string code);
		public delegate string ErrorMessageHandler(string code);
		public delegate ConnectionResult ErrorResultHandler(string code);

		public ErrorTitleHandler TitleHandler;
		public ErrorMessageHandler MessageHandler;
		public ErrorResultHandler ResultHandler;

		/// <summary>
		/// What an error dialog shows and what it leads to.
		/// </summary>
		public class Display
		{
			public string Code { get; private set; }
			public ConnectionResult Result { get; private set; }
			public string Title { get; private set; }
			public string Message { get; private set; }

			public Display(string code, ConnectionResult result, string title, string message)
			{
				Code = code;
				Result = result;
				Title = title;
				Message = message;
			}
		}

		/// <summary>
		/// Maintenance term from the error detail ({"start":unix,"end":unix}); no term means an
		/// emergency maintenance.
		/// </summary>
		[Serializable]
		public class MaintenanceInfo
		{
			public ulong start;
			public ulong end;

			public bool IsEmergency { get { return start == 0 && end == 0; } }
		}

		public class BanInfo
		{
			public bool IsBan { get; private set; }
			public string message { get; private set; }
			public ulong start { get; private set; }
			public ulong end { get; private set; }

			public BanInfo(bool isBan, string message, ulong start, ulong end)
			{
				IsBan = isBan;
				this.message = message;
				this.start = start;
				this.end = end;
			}
		}

		public ErrorDto Error { get; private set; }
		public bool IsError { get; private set; }

		public string Code { get { return Error != null ? Error.code : null; } }

		/// <summary>
		/// A code of hex digits only (no readable domain.reason form) is a hashed code the player
		/// can quote to support.
		/// </summary>
		public bool IsErrorCodeHashed
		{
			get
			{
				var code = Code;
				if (string.IsNullOrEmpty(code) || code.Length < 8)
				{
					return false;
				}
				foreach (var c in code)
				{
					if (!Uri.IsHexDigit(c))
					{
						return false;
					}
				}
				return true;
			}
		}

		public MaintenanceInfo Maintenance
		{
			get
			{
				if (Error == null || string.IsNullOrEmpty(Error.detail) || !Error.detail.TrimStart().StartsWith("{"))
				{
					return new MaintenanceInfo();
				}
				return UnityEngine.JsonUtility.FromJson<MaintenanceInfo>(Error.detail);
			}
		}

		public DalnomexConnectionError(string code)
		{
			Error = new ErrorDto();
			Error.code = code;
			IsError = true;
		}

		public DalnomexConnectionError(ErrorDto error)
		{
			Error = error;
			IsError = error != null;
		}

		public DalnomexConnectionError(CAB.DTO.Error error)
		{
			if (error != null)
			{
				Error = new ErrorDto();
				Error.code = error.code.ToString();
				Error.message = error.message;
				Error.detail = error.domain;
			}
			IsError = error != null;
		}

		/// <summary>
		/// Drops the handlers, so the display falls back to the defaults until new ones are added.
		/// </summary>
		public void ClearDisplay()
		{
			TitleHandler = null;
			MessageHandler = null;
			ResultHandler = null;
		}

		public Display GetDisplay()
		{
			var code = Code;

			var result = ConnectionResult.None;
			if (ResultHandler != null)
			{
				foreach (ErrorResultHandler h in ResultHandler.GetInvocationList())
				{
					result = h(code);
					if (result != ConnectionResult.None)
					{
						break;
					}
				}
			}
			if (result == ConnectionResult.None)
			{
				result = code == NetworkErrorDefine.MAINTENANCE_UNDER_MAINTENANCE ? ConnectionResult.Maintenance : ConnectionResult.Retry;
			}

			string title = null;
			if (TitleHandler != null)
			{
				foreach (ErrorTitleHandler h in TitleHandler.GetInvocationList())
				{
					title = h(code);
					if (!string.IsNullOrEmpty(title))
					{
						break;
					}
				}
			}
			if (string.IsNullOrEmpty(title))
			{
				title = Localize.Get("error_connect.title");
			}

			string message = null;
			if (MessageHandler != null)
			{
				foreach (ErrorMessageHandler h in MessageHandler.GetInvocationList())
				{
					message = h(code);
					if (!string.IsNullOrEmpty(message))
					{
						break;
					}
				}
			}
			if (string.IsNullOrEmpty(message))
			{
				message = Error != null && !string.IsNullOrEmpty(Error.message) ? Error.message : Localize.Get("error_connect.message");
			}

			return new Display(code, result, title, message);
		}
	}
}
