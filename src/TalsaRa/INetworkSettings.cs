using System.Collections.Generic;

namespace TalsaRa
{
	/// <summary>
	/// What a connection built by NetworkManager asks of the project: host, headers, the
	/// serializer, compression, encryption and the timeout.
	/// </summary>
	public interface INetworkSettings
	{
		void PreProcessConnection();
		void PostProcessConnection();
		string GetAuthUser();
		string GetAutoPassword();
		string GetHostName();
		Dictionary<string, string> GetCommonHeader();
		string GetEncryptCode();
		string GenerateEncryptParameter();
		string JsonSerialize(Dictionary<string, object> obj);
		T JsonDeserialize<T>(string json);
		byte[] CompressBinary(byte[] src);
		byte[] DecompressBinary(byte[] src);
		bool IsCompress(byte[] src);
		byte[] EncryptBinary(byte[] src);
		byte[] DecryptBinary(byte[] src, string decryptCode, string decryptParameter);
		float RequestTimeout { get; }
	}
}
