using System.Collections;
using UnityEngine;
using TalsaRa;

namespace Network
{
	/// <summary>
	/// A connection that sends one Proteus request (built by CreateRequest with the parameters of
	/// GetConnectionParams) and reports its error to the retry/dialog loop of the base class.
	/// A retry sends the same request again, so its cache key stays the same.
	/// </summary>
	public abstract class AbstractDalnomexConnection<TRequest, TResponse, TDto> : AbstractDalnomexNetworkConnectionBase
		where TRequest : RequestParameterBase<TResponse, TDto>
		where TResponse : ResponseParameterBase<TDto>
		where TDto : ResponseDtoBase
	{
		/// <summary>
		/// Looks at the finished connection when it has an error; a non-null result replaces that
		/// error.
		/// </summary>
		public delegate DalnomexConnectionError DalnomexConnectionIntercepter(INetworkConnection connection);

		public DalnomexConnectionIntercepter DalnomexIntercepter { get; set; }

		private bool _enableCache;
		private ProteusConnection<TRequest, TResponse, TDto> _connection;

		/// <summary>
		/// Hands this connection to the connection manager, which runs it.
		/// </summary>
		protected virtual void Execute(bool enableCache = false, bool interrupt = false)
		{
			_enableCache = enableCache;
			MonoBehaviourExtendSingleton<DalnomexConnectionManager>.Instance.Execute(this, interrupt);
		}

		protected abstract TRequest CreateRequest(bool enableCache);

		protected abstract ProteusConnectionParams GetConnectionParams();

		protected override void _Connect()
		{
			_connection = new ProteusConnection<TRequest, TResponse, TDto>(CreateRequest(_enableCache), GetConnectionParams());
			_connection.Connect(NetworkManager.Instance);
		}

		protected override void _Retry()
		{
			if (_connection == null)
			{
				_Connect();
				return;
			}
			_connection.Connect(NetworkManager.Instance);
		}

		protected override IEnumerator _WaitForConnection(MonoBehaviour executer)
		{
			yield return _connection.WaitForCompletion();
		}

		protected override DalnomexConnectionError _GetDalnomexConnectionError()
		{
			if (_connection == null || _connection.error == null)
			{
				return null;
			}

			if (DalnomexIntercepter != null)
			{
				foreach (DalnomexConnectionIntercepter i in DalnomexIntercepter.GetInvocationList())
				{
					var error = i(_connection);
					if (error != null)
					{
						return error;
					}
				}
			}

			return new DalnomexConnectionError(_connection.error);
		}

		/// <summary>
		/// An error that closes the connection without a dialog (ConnectionResult.IgnoreError).
		/// </summary>
		protected DalnomexConnectionError CreateIgnoreError(bool isError)
		{
			var code = _connection != null && _connection.error != null ? _connection.error.code : null;
			var error = isError ? new DalnomexConnectionError(code) : new DalnomexConnectionError((ErrorDto)null);
			error.ResultHandler += (c) => ConnectionResult.IgnoreError;
			return error;
		}
	}
}
