/*
 * Builds one ProteusConnection per request in the constructor, filling its ProteusConnectionParams
 * entirely from INetworkSettings, and then forwards error, isConnecting, Connect and
 * WaitForCompletion to it. Outgoing data is serialized to JSON by the settings and sent as UTF-8
 * bytes; reply bytes are read back as UTF-8 JSON into ErrorDto or TResponseDto.
 */
using System;
using System.Collections;
using System.Text;

namespace TalsaRa
{
	/// <summary>
	/// The connection NetworkManager.Request builds: a ProteusConnection whose host, headers,
	/// JSON, compression, encryption and timeout come from the project's INetworkSettings.
	/// </summary>
	public class NetworkConnection<TRequest, TResponse, TResponseDto> : INetworkConnection
		where TRequest : RequestParameterBase<TResponse, TResponseDto>
		where TResponse : ResponseParameterBase<TResponseDto>
		where TResponseDto : ResponseDtoBase
	{
		private ProteusConnection<TRequest, TResponse, TResponseDto> _connection;

		public NetworkConnection(TRequest request, INetworkSettings settings)
		{
			// The first delegate turns the value to send into bytes; the second turns reply bytes
			// into an object of the type the connection asks for.
			var param = new ProteusConnectionParams(
				dic => Encoding.UTF8.GetBytes(settings.JsonSerialize(dic)),
				(type, src) => Deserialize(settings, type, src));
			param.SetHost(settings.GetHostName())
				.SetEncryptCode(settings.GetEncryptCode())
				.SetGenerateEncryptParameter(settings.GenerateEncryptParameter)
				.SetCryptBinary(settings.EncryptBinary, settings.DecryptBinary)
				.SetCompress(settings.CompressBinary, settings.DecompressBinary)
				.SetBasicAuthentication(settings.GetAuthUser(), settings.GetAutoPassword())
				.SetTimeout(settings.RequestTimeout)
				.SetPreConnectionTask(settings.PreProcessConnection)
				.SetPostConnectionTask(header => settings.PostProcessConnection());
			var header = settings.GetCommonHeader();
			// With no common header SetHeader is never called.
			if (header != null)
			{
				param.SetHeader(header);
			}
			_connection = new ProteusConnection<TRequest, TResponse, TResponseDto>(request, param);
		}

		private static object Deserialize(INetworkSettings settings, Type type, byte[] src)
		{
			var json = Encoding.UTF8.GetString(src);
			// Every type other than ErrorDto is read as TResponseDto, whatever type was asked for.
			if (type == typeof(ErrorDto))
			{
				return settings.JsonDeserialize<ErrorDto>(json);
			}
			return settings.JsonDeserialize<TResponseDto>(json);
		}

		public ErrorDto error
		{
			get { return _connection.error; }
		}

		public bool isConnecting
		{
			get { return _connection.isConnecting; }
		}

		public void Connect(NetworkManager manager)
		{
			_connection.Connect(manager);
		}

		public IEnumerator WaitForCompletion()
		{
			return _connection.WaitForCompletion();
		}
	}
}
