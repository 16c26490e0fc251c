/*
 * Builds the connection parameters API requests use and hosts the hooks that run around each
 * request. GetConnectionParams reaches the singleton and wraps a given serializer's pack and
 * unpack methods with host, connection key, basic auth, gzip and a timeout. PreConnectionTask
 * shows the network spinner unless a scene load screen is up; PostConnectionTask feeds the server
 * time and master version headers into DalnomexDataManager and then hides it. DefaultSerializer
 * lazily picks one of the three serializers below.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using TalsaRa;



/// <summary>
/// MELOドメインのネットワーク通信時の挙動を設定する管理クラスです
/// </summary>
public class DalnomexNetworkManager : MonoBehaviourExtendSingleton<DalnomexNetworkManager>
{

	ProteusConnectionParams _connectionParams;

	#region プロパティ

	//msgpackへ戻す場合はfalseに設定すれば良いです。
	public bool jsonMode {
		// DefaultSerializer reads this only when it first creates its cached serializer, so a
		// changed value has no effect on an instance that already built one.
		get { return true; }
	}



	/// <summary>
	/// 通信前のデリゲート
	/// </summary>
	public void PreConnectionTask()
	{
		//もしすでにローディングが表示されていたら何もしない
		if (Loading.SceneLoadingManager.isShowing)
		{
			// PostConnectionTask still calls Hide after such a request, so Show and Hide are not
			// always paired.
			return;
		}
		
		//通信ローディングの表示
		Loading.NetworkLoadingManager.Show();
	}



	/// <summary>
	/// 通信後のデリゲート
	/// </summary>
	/// <param name="responseHeader">レスポンスヘッダー</param>
	public void PostConnectionTask(Dictionary<string, string> responseHeader)
	{
		//ヘッダーに含まれているデータ
		if (responseHeader != null)
		{
			//サーバー日時
			if (responseHeader.ContainsKey (HEADER_DATE_KEY)) 
			{
				//日時情報取得
				Network.TimeInfo timeInfo = DalnomexDataManager.GetTimeInfo ();
				{
					// A header value that is not a whole non-negative number fails TryParse and
					// leaves the time info as it was, without an exception.
					ulong serverTime = 0;
					if (ulong.TryParse (responseHeader [HEADER_DATE_KEY], out serverTime)) 
					{
						//サーバー側から時間を取得し、現在の日時（ticks)設定
						timeInfo.UpdateServerTime (serverTime);
					}
				}
			}
			//マスターデータのバージョン
			if (responseHeader.ContainsKey (HEADER_MASTER_VERSION))
			{
				//マスターデータ初期化
				DalnomexDataManager.GetMasterVersion ().UpdateMasterVersion (responseHeader [HEADER_MASTER_VERSION]);
			}
		}

		//通信ローディングの非表示
		Loading.NetworkLoadingManager.Hide();
	}

	#endregion

	#region AeroMock用

	/// <summary>
	/// AeroMock通信時にのみ実行されるデリゲートです。
	/// AeroMockでテストをする場合に通信処理を記述してください。
	/// AeroMockで暗号化を行わない場合はSuccessに引数をそのまま返すだけでテストができます。
	/// 例）
	/// return src;
	/// </summary>
	/// <param name="src">暗号化するバイト列.</param>
	public byte[] AeromockEncrypt(byte[] src)
	{
		return src;
	}

	/// <summary>
	/// AeroMock通信時にのみ実行されるデリゲートです。
	/// AeroMockでテストをする場合に通信処理を記述してください。
	/// AeroMockで復号化を行わない場合はSuccessに引数をそのまま返すだけでテストができます。
	/// 例）
	/// return src;
	/// </summary>
	public byte[] AeromockDecrypt(byte[] src, string decryptCode, string decryptParameter)
	{
		return src;
	}
	#endregion

	private readonly string HEADER_DATE_KEY = "x-server-time";
	private readonly string HEADER_MASTER_VERSION = "x-master-version";
	private readonly float DEFAULT_TIME_OUT = 30f;

	//シリアライザ
	IDalnomexSerializer _Serializer = null;

	public IDalnomexSerializer DefaultSerializer
	{
		get
		{
			// Created on first access and then reused for every later call on this manager.
			if (_Serializer == null)
			{
				if (!this.jsonMode)
				{
					_Serializer = new DalnomexMsgpackSerializer();
				}
				else
				{
					_Serializer = new DalnomexJsonUtilitySerializer();
				}
			}

			return _Serializer;
		}
	}

#region Static
	/// <summary>
	/// Needs the singleton Instance, and builds a new parameter object on each call.
	/// </summary>
	public static TalsaRa.ProteusConnectionParams GetConnectionParams(IDalnomexSerializer serializer)
	{
		return DalnomexNetworkManager.Instance._GetConnectionParams(serializer);
	}

	TalsaRa.ProteusConnectionParams _GetConnectionParams(IDalnomexSerializer serializer)
	{
		TalsaRa.ProteusConnectionParams connectionParams = new TalsaRa.ProteusConnectionParams(
				/* シリアライズ処理 */serializer.Serialize,
				/* デシリアライズ処理 */serializer.Deserialize,
				/* 通信データモード */serializer.ConnectionType
				);
		//ホスト情報
		connectionParams.SetHost(GameDefine.API_HOST);
		connectionParams.SetConnectionKey(TalsaRaNetworkSettings.CONNECTION_KEY);
		connectionParams.SetBasicAuthentication(GameDefine.GetNetworkAuthUser(), GameDefine.GetNetworkAuthPassword());
		//通信後動作を受け取るためのデリゲート
		connectionParams.SetPostConnectionTask(PostConnectionTask);
		//通信前動作を受け取るための デリゲート
		connectionParams.SetPreConnectionTask(PreConnectionTask);
		//圧縮
		connectionParams.SetCompress(GZipUtil.Compress, GZipUtil.Decompress);
		// Tells the server the body is gzip-compressed; it belongs with the SetCompress line
		// above, since one without the other would mismatch body and header.
		connectionParams.SetHeader("x-content-encoding", "gzip");
		connectionParams.SetTimeout(this.DEFAULT_TIME_OUT);

		return connectionParams;
	}
#endregion
}



/// <summary>
/// JSON形式で通信を行うためのシリアライザー
/// </summary>
public class DalnomexJsonSerializer : IDalnomexSerializer
{
	public byte[] Serialize(System.Collections.Generic.Dictionary<string, object> data)
	{
		return System.Text.Encoding.UTF8.GetBytes(JsonFx.Json.JsonWriter.Serialize(data));
	}

	public object Deserialize(System.Type type, byte[] src)
	{
		//デシリアライズ
		string json = System.Text.Encoding.UTF8.GetString(src);
		Debug.Log(TalsaRa.TextUtility.GetUnityColorString(Color.green, json));

		// Unlike the two serializers below, a parse failure here is not caught and propagates to
		// the caller.
		object s = JsonFx.Json.JsonReader.Deserialize(json, type);
		return s;
	}
	
	public ConnectionType ConnectionType
	{
		get { return ConnectionType.JSON; }
	}
}



public class DalnomexJsonUtilitySerializer : IDalnomexSerializer
{
	public byte[] Serialize(System.Collections.Generic.Dictionary<string, object> data)
	{
		// Requests are still written with JsonFx, since Unity's JsonUtility cannot serialize a
		// Dictionary.
		return System.Text.Encoding.UTF8.GetBytes(JsonFx.Json.JsonWriter.Serialize(data));
	}

	public object Deserialize(System.Type type, byte[] src)
	{
		//デシリアライズ
		string json = "";
		object s = null;
		try
		{
			json = System.Text.Encoding.UTF8.GetString(src);
			// FromJson only fills fields Unity can serialize; any exception, including one from a
			// null src, is logged and null is returned, so callers must handle a null result.
			s = UnityEngine.JsonUtility.FromJson(json, type);
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError(e);
			s = null;
		}
		return s;
	}

	public ConnectionType ConnectionType
	{
		get { return ConnectionType.JSON; }
	}
}



public class DalnomexMsgpackSerializer : IDalnomexSerializer
{
	public byte[] Serialize(System.Collections.Generic.Dictionary<string, object> data)
	{
		return DalnomexMessagepackSerializer.Get<System.Collections.Generic.Dictionary<string, object>>(true).PackSingleObject(data);
	}

	public object Deserialize(System.Type type, byte[] src)
	{
		object retVal = null;
		
		try
		{
			//デシリアライズ
			retVal = DalnomexMessagepackSerializer.Get(type, false).UnpackSingleObject(src);
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError(e);
			retVal = null;
		}
		return retVal;
	}
	
	public ConnectionType ConnectionType
	{
		get { return ConnectionType.MESSAGEPACK; }
	}
}
