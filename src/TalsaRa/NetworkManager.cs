/*
 * Persistent singleton that builds and starts network connections. OnAwake keeps the object across
 * scene loads and picks its settings: a type named TalsaRaNetworkSettings if Type.GetType finds
 * it, otherwise the NetworkSettings fallback. Request only constructs a NetworkConnection, with
 * the default or a given settings object, and does not start it. Connect calls GetAuthUser on the
 * default settings and then starts the connection; Retry starts it again without that call.
 */
using System;

namespace TalsaRa
{
	public class NetworkManager : MonoBehaviourSingleton<NetworkManager>
	{
		private INetworkSettings _settings;

		public NetworkManager ()
		{
		}

		protected override void OnAwake ()
		{
			UnityEngine.Object.DontDestroyOnLoad (gameObject);

			var t = Type.GetType ("TalsaRaNetworkSettings");
			if (t != null) {
				// If the found type does not implement INetworkSettings, the as-cast leaves
				// _settings null.
				_settings = Activator.CreateInstance (t) as INetworkSettings;
			} else {
				_settings = new NetworkSettings ();
			}
		}

		public INetworkConnection Request<TRequest, TResponse, TResponseDto>
		(TRequest request) where TRequest : RequestParameterBase<TResponse, TResponseDto>
		where TResponse : ResponseParameterBase<TResponseDto>
		where TResponseDto : ResponseDtoBase
		{
			return Request<TRequest, TResponse, TResponseDto> (request, _settings);
		}

		public INetworkConnection Request<TRequest, TResponse, TResponseDto>
		(TRequest request, INetworkSettings settingsExt) where TRequest : RequestParameterBase<TResponse, TResponseDto>
		where TResponse : ResponseParameterBase<TResponseDto>
		where TResponseDto : ResponseDtoBase
		{
			var c = new NetworkConnection<TRequest, TResponse, TResponseDto> (request, settingsExt);
			return c;
		}

		public void Connect (INetworkConnection connection)
		{
			_settings.GetAuthUser ();
			connection.Connect (this);
		}

		public void Retry (INetworkConnection connection)
		{
			connection.Connect (this);
		}
	}
}
