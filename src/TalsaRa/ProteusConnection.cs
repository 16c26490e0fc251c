/*
 * Sends one typed HTTP request inside a Unity coroutine and fills the request's response object
 * from the reply. ProteusConnectionParams holds the shared settings: host, headers, timeout, auth,
 * HTTP method, and the pluggable serialize, compress and encrypt delegates. Connect starts
 * _Connect, which builds the HTTP request from those settings and from the TRequest's path,
 * headers and body, then waits for the client. It then runs ParseResponse on a thread-pool thread
 * while the coroutine polls a flag. The body goes out as serialize, compress, encrypt, and the
 * reply comes back as decrypt, status check, decompress, deserialize, ending in Success or Error
 * on the response and then the post-connection task.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using URLClient;

namespace TalsaRa
{
	/// <summary>
	/// One instance wraps one request; both the error and the parsed data live on
	/// _request.response, so the coroutine and the worker thread share state only through that
	/// object and the local parsing flag.
	/// </summary>
	public class ProteusConnection<TRequest, TResponse, TResponseDto> : INetworkConnection 
		where TRequest : RequestParameterBase< TResponse , TResponseDto >
		where TResponse : ResponseParameterBase< TResponseDto >
		where TResponseDto : ResponseDtoBase
	{
		private TRequest _request = null;
		private ProteusConnectionParams _param = null;

		public ProteusConnection( TRequest request , ProteusConnectionParams param )
		{
			this._request = request;
			this._param = param;
		}

		/// <summary>
		/// Set true only after the null-request check passes, and back to false at the very end of
		/// _Connect; WaitForCompletion polls it.
		/// </summary>
		public bool isConnecting { get; private set; }

		public void Connect( NetworkManager manager )
		{
			// Clears any error left on the response by an earlier run, because _Connect chooses
			// Success or Error solely by whether error is still null after parsing.
			this.error = null;
			manager.StartCoroutine( this._Connect( manager ) );
		}

		IEnumerator _Connect( NetworkManager manager )
		{
			// With no request the coroutine ends before isConnecting is set, so WaitForCompletion
			// returns at once and no callback runs.
			if( this._request == null )
			{
				UnityEngine.Debug.LogError("<color=red>NetworkManager request not set ===</color>");
				yield break;
			}

			this.isConnecting = true;

			if( this._param.preConnectionTask != null )
			{
				this._param.preConnectionTask();
			}

			// The URL is plain string concatenation of host and request path, so exactly one of
			// them must carry the separating slash.
			var url = this._param.host + this._request.path;
			var responseHandler = new HTTPResponseMemoryStreamHandler();
			responseHandler.SetCachePolicy(CachePolicy.ReloadIgnoringLocalAndRemoteCacheData);
			
			////////////////////////////////////////////////////////////////////////
			var httpRequest = new HTTPRequest( url , null );

			// Headers are applied in this order: shared params headers, then the encryption
			// header, then the request's own headers.
			foreach( var h in this._param.header )
			{
				httpRequest.SetHeader( h.Key , h.Value );
			}

			if( this._param.IsEncrypt() )
			{
				// Encryption is on by default because the constructor installs
				// _GenerateEncryptParameter. The header value is the code, a space, and a freshly
				// generated parameter. GetEncryptParameter also stores that parameter, and the
				// POST body encryption below reads it back through CurrentEncryptParameter, so
				// this step must run before the body is built or the IV would not match the
				// header.
				var parameter = this._param.encryptCode + " " + this._param.GetEncryptParameter();
				httpRequest.SetHeader( this._param.encryptHeader , parameter );
			}

			var requestHeader = this._request.GenerateHeaderParameter();
			if( requestHeader != null )
			{
				foreach(var pair in requestHeader )
				{
					httpRequest.SetHeader( pair.Key  , pair.Value );
				}
			}

			// Basic credentials are set only when both user and password are non-empty.
			if(!string.IsNullOrEmpty( this._param.authUser ) && !string.IsNullOrEmpty( this._param.authPassword ))
			{
				httpRequest.authUser = this._param.authUser;
				httpRequest.authPassword = this._param.authPassword;
			}

			// Only GET and POST are handled, and a body is built and sent only for POST.
			switch( this._param.httpMethod )
			{
			case HttpMethod.GET:
				httpRequest = httpRequest.Get();
				break;
			case HttpMethod.POST:
				
				var bodyDictionary = this._request.GenerateBodyParameter();
				// For the outgoing body the compression and encryption switches come from the
				// params, not from the request.
				var body = this.ConvertRequestBody( bodyDictionary , this._param.IsEncrypt() , this._param.IsCompress() );
				httpRequest.Post( body , this._param.contentType );
				
				break;
			}
			
			var stopWatch = Stopwatch.StartNew();
			////////////////////////////////////////////////////////////////////////
			// 통신 Request
			HTTPClient client = new HTTPClient(httpRequest, responseHandler);
			// The timeout value is passed through unchanged from requestTimeout.
			client.SetConnectionTimeout( this._param.requestTimeout );
			
			yield return manager.StartCoroutine( client.WaitUntilDone() );
			
			IHTTPResponse httpResponse = client.Response;
			
			// The response is read from the client before the client is disposed.
			client.Dispose();
			
			stopWatch.Stop();

			/////////////////////////////////////////////////////////////////////////
			// 응답 해석

			bool parsing = true;
			// Parsing runs on a thread-pool thread. Any exception inside ParseResponse is recorded
			// as a JSON conversion error, for example Dictionary.Add failing on two reply headers
			// that differ only in case. The parsing flag is cleared on every path, so the wait
			// below always ends.
			ThreadPool.QueueUserWorkItem(((object state) => 
			{
				try
				{
					this.ParseResponse( httpResponse , this._request.response , this._request.isCompress );
				}
				catch( Exception )
				{
					this.error = new ErrorNetworkDataConvert( ErrorNetworkDataConvert.ConvertType.JSON );
				}
				parsing = false;
			}));
			
			// Checked once per frame until the worker clears the flag.
			yield return new WaitWhile( () => { return parsing; });
			

			/////////////////////////////////////////////////////////////////////////
			// 완료 & 오류 처리

			if( this.error == null )
			{
				// Any error set during parsing, including an ErrorDto sent by the server, routes
				// to Error instead.
				this._request.response.Success();
			}
			else
			{
				var errorBuilder = new StringBuilder();
				errorBuilder.AppendLine("<color=red>NetworkManager connection error ===</color>");
				errorBuilder.Append(this._param.host).Append(this._request.path).AppendLine();
				errorBuilder.AppendLine("-code-").AppendLine( this.error.code );
				errorBuilder.AppendLine("-message-").AppendLine( this.error.message );
				
				this._request.response.Error();
			}

			if( this._param.postConnectionTask != null )
			{
				// Runs after Success or Error and receives the lowercased header dictionary, which
				// ParseResponse only fills when a reply arrived.
				this._param.postConnectionTask( this._request.response.header );
			}

			this.isConnecting = false;

			yield return 0;
		}

		/// <summary>
		/// Works on the raw bytes in a fixed order: decrypt, status check, decompress, deserialize.
		/// Each failing step sets error and returns, so later steps never run.
		/// </summary>
		private void ParseResponse( IHTTPResponse httpResponse , TResponse response , bool isCompress )
		{
			// A null response from the client means no reply arrived, and it is reported as a
			// disconnect.
			if( httpResponse == null )
			{
				this.error = new ErrorNetworkDisconnected();
				return;
			}

			var resultHeader = new Dictionary<string, string>();
			foreach(var pair in httpResponse.Headers )
			{
				// Keys are lowercased so headers can be looked up by lowercase name; Add throws if
				// two keys collapse to the same name.
				resultHeader.Add( pair.Key.ToLower() , pair.Value );
			}
			
			response.header = resultHeader;

			var binary = httpResponse.ContentToBytes();
			var result = binary;
			
			////////////////////////////////////////////////////////////////////////
			// 복호화
			if( httpResponse.Headers.Contains( this._param.encryptHeader ) )
			{
				// The reply's encryption header is split on spaces into code and parameter, and
				// the parameter feeds the IV. Decryption happens before the status check, so
				// encrypted error bodies are decrypted too.
				var parameter = httpResponse.Headers[ this._param.encryptHeader ].Split(' ');
				result = this._param.DecryptBinary( binary , parameter[0] , parameter[1] );
				
				// Null or empty output from decryption counts as a cipher failure.
				if( result == null || result.Length == 0 )
				{
					this.error = new ErrorNetworkDataConvert( ErrorNetworkDataConvert.ConvertType.CIPHER );
					return ;
				}
			}
			
			////////////////////////////////////////////////////////////////////////
			//  HttpStatus 체크하여 상태에 따른 응답 처리
			var status = (int)httpResponse.StatusCode / 100;
			// The status is taken by hundreds: 404 gives 4 and 503 gives 5, both errors, while 0
			// or a negative status also counts as an error. 302 gives 3 and continues as a
			// success.
			if( status <= 0 || status == 4 || status == 5 )
			{
				ErrorDto errorDto = null;
				// data가 들어있는 에러라면 error data를 추출
				if( result != null && result.Length > 0 )
				{
					// An error body is deserialized as ErrorDto without decompression. A server
					// error is used only if it carries a non-empty code; otherwise the status code
					// is wrapped in ErrorNetworkUnknown.
					var o = this._param.Deserialize( typeof( ErrorDto ) , result );
					if( o is ErrorDto )
					{
						errorDto = o as ErrorDto;
					}
				}
				
				if( errorDto == null || string.IsNullOrEmpty( errorDto.code ) )
				{
					this.error = new ErrorNetworkUnknown( (int)httpResponse.StatusCode );
				}
				else
				{
					this.error = errorDto;
				}
				
				return;
			}
			
			////////////////////////////////////////////////////////////////////////
			// 압축이 설정된경우 압축해제
			if( this._param.IsCompress() )
			{
				try
				{
					// Decompression comes after the status check, so only non-error bodies are
					// decompressed; null or empty output counts as a compression error.
					var uncompressBytes = this._param.DecompressData ( result );
					
					if( uncompressBytes == null || uncompressBytes.Length == 0)
					{
						this.error = new ErrorNetworkDataConvert( ErrorNetworkDataConvert.ConvertType.COMPRESS );
						return ;
					}
					else
					{
						result = uncompressBytes;
					}
				}
				catch( Exception )
				{
					
				}
			}
			
			if( result != null )
			{
				TResponseDto data = null;
				// Deserialize may return any object. Anything that is not a TResponseDto,
				// including null, becomes a JSON conversion error, so response.data is only ever
				// assigned a real DTO.
				var o = this._param.Deserialize( typeof( TResponseDto ) , result);
				if( o is TResponseDto )
				{
					data = o as TResponseDto;
				}
				
				if( data == null )
				{
					this.error = new ErrorNetworkDataConvert( ErrorNetworkDataConvert.ConvertType.JSON );
					return ;
				}
				
				response.data = data;
			}
		}

		/// <summary>
		/// The mirror image of the reply path: serialize, then compress, then encrypt.
		/// EncryptBinary uses the parameter already stored by the header step, so the IV matches
		/// the parameter sent in the header.
		/// </summary>
		private byte[] ConvertRequestBody( Dictionary<string, object> bodyDictionary , bool isEncrypt , bool isCompress )
		{
			var binaryBody = this._param.Serialize( bodyDictionary );
			if( isCompress )
			{
				binaryBody = this._param.CompressData ( binaryBody );
			}
			
			if( isEncrypt )
			{
				binaryBody = this._param.EncryptBinary( binaryBody );
			}

			return binaryBody;
		}

		/// <summary>
		/// Yields one frame at a time while isConnecting holds, so a caller can yield on this to
		/// wait for the whole exchange.
		/// </summary>
		public IEnumerator WaitForCompletion()
		{
			while( this.isConnecting )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// The error lives on the request's response object rather than on the connection. With no
		/// response object, the getter returns null and the setter discards the value.
		/// </summary>
		public ErrorDto error 
		{ 
			get
			{
				if( this._request.response != null )
				{
					return this._request.response.error;
				}

				return null;
			} 
			set
			{
				if( this._request.response != null )
				{
					this._request.response.error = value;
				}
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// Setting Methods
	public class ProteusConnectionParams
	{
		/// <summary>
		/// Last value produced by GetEncryptParameter. It is empty until the first call, and body
		/// encryption reuses it afterwards.
		/// </summary>
		private string _encryptParameter = string.Empty;

		/// <summary>
		/// Defaults to JSON, which makes the content type application/json.
		/// </summary>
		public ProteusConnectionParams( DictionaryToByteAction Serialize, ParseAction Deserialize )
			: this( Serialize , Deserialize , ConnectionType.JSON )
		{
		}

		public ProteusConnectionParams( DictionaryToByteAction Serialize, ParseAction Deserialize, ConnectionType type )
		{
			this.requestTimeout = 5f;
			this.encryptCode = "tomato";
			this.connectionKey = "TESTKEY"; 
			this.authUser = string.Empty;
			this.authPassword = string.Empty;
			this.host = "http://localhost:2000";
			this.encryptHeader = "X-Encryption";
			this.header = new Dictionary<string, string>();

			this.GenerateEncryptParameter	 	= _GenerateEncryptParameter;
			this.EncryptBinary 					= _EncryptBinary;
			this.DecryptBinary 					= _DecryptBinary;

			this.Serialize						= Serialize;
			this.Deserialize					= Deserialize;

			// Defaults leave encryption on through the built-in generator and AES delegates, leave
			// compression off because CompressData and DecompressData stay null, and use POST.
			// connectionType is assigned before _GetContentType runs because that method reads it.
			this.connectionType 				= type;
			this.contentType 					= _GetContentType();
			this.httpMethod						= HttpMethod.POST;
		}

		public ConnectionType connectionType { get; private set; }
		public DictionaryToByteAction Serialize { get; private set; }
		public ParseAction Deserialize { get; private set; }
		
		/// <summary>
		/// Both this and DecompressData must be set for IsCompress to hold.
		/// </summary>
		public ByteToByteAction CompressData { get; private set; }
		public ByteToByteAction DecompressData { get; private set; }
		/*****************************************************************/
		// 암호화 방식이 지정되지 않으면 암호화 처리 안함.
		public ByteToByteAction EncryptBinary { get; private set; }
		/// <summary>
		/// Receives the ciphertext plus the code and parameter read from the reply's encryption
		/// header.
		/// </summary>
		public ByteToByte2argsAction DecryptBinary { get; private set; }

		public float requestTimeout { get; private set; }
		public string contentType { get; private set; }
		
		public string encryptCode { get; private set; }
		public string connectionKey { get; private set; }
		
		public string authUser { get; private set; }
		public string authPassword { get; private set; }
		
		public string host { get; private set; }
		public string encryptHeader { get; private set; }
		/// <summary>
		/// Shared headers sent on every request; the SetHeader overloads merge into this
		/// dictionary.
		/// </summary>
		public Dictionary<string, string> header{ get; private set; }
		
		public PreConnectionAction preConnectionTask { get; private set; }
		public PostConnectionAction postConnectionTask { get; private set; }
		
		public HttpMethod httpMethod{ get; private set; }
		/*****************************************************************/
		// 매번 다른 암호화 키 생성
		private ToStringAction GenerateEncryptParameter;

		/// <summary>
		/// Compression needs both directions, so setting only one leaves it off.
		/// </summary>
		public bool IsCompress()
		{
			return this.CompressData != null && this.DecompressData != null;
		}
		
		/// <summary>
		/// Depends only on the generator: SetGenerateEncryptParameter(null) removes the request
		/// header and makes the built-in cipher delegates pass bytes through unchanged.
		/// </summary>
		public bool IsEncrypt()
		{
			return this.GenerateEncryptParameter != null;
		}

		/// <summary>
		/// Produces a new value on every call and remembers it, so each request gets its own IV.
		/// </summary>
		public string GetEncryptParameter()
		{
			if( this.GenerateEncryptParameter == null )
			{
				return string.Empty;
			}
			
			this._encryptParameter = this.GenerateEncryptParameter();
			
			return this._encryptParameter;
		}

		/// <summary>
		/// Returns the remembered parameter, generating one only if none exists yet.
		/// </summary>
		private string CurrentEncryptParameter()
		{
			if( string.IsNullOrEmpty( this._encryptParameter ) )
			{
				return this.GetEncryptParameter();
			}
			
			return this._encryptParameter;
		}

		public ProteusConnectionParams SetEncryptCode( string code )
		{
			this.encryptCode = code;
			return this;
		}
		
		public ProteusConnectionParams SetConnectionKey( string key )
		{
			this.connectionKey = key;
			return this;
		}
		
		/// <summary>
		/// Merges into the existing headers, overwriting matching keys; a null dictionary throws in
		/// the foreach.
		/// </summary>
		public ProteusConnectionParams SetHeader( Dictionary<string, string> header )
		{
			foreach(var pair in header )
			{
				this.header[pair.Key] = pair.Value;
			}
			
			return this;
		}
		
		/// <summary>
		/// Null or empty keys are ignored, and any value is accepted.
		/// </summary>
		public ProteusConnectionParams SetHeader( string key , string value )
		{
			if(!string.IsNullOrEmpty( key ))
			{
				this.header[key] = value;
			}
			
			return this;
		}

		public ProteusConnectionParams SetTimeout( float time )
		{
			this.requestTimeout = time;
			return this;
		}

		/// <summary>
		/// IsCompress stays false if either delegate is null.
		/// </summary>
		public ProteusConnectionParams SetCompress( ByteToByteAction CompressData , ByteToByteAction DecompressData )
		{
			this.CompressData = CompressData;
			this.DecompressData = DecompressData;
			return this;
		}

		public ProteusConnectionParams SetHost( string host )
		{
			this.host = host;
			return this;
		}
		
		public ProteusConnectionParams SetBasicAuthentication( string user , string password )
		{
			this.authUser = user;
			this.authPassword = password;
			
			return this;
		}
		
		public ProteusConnectionParams SetContentType( string contentType )
		{
			this.contentType = contentType;
			return this;
		}
		
		/// <summary>
		/// Replaces the per-request parameter generator; passing null turns encryption off.
		/// </summary>
		public ProteusConnectionParams SetGenerateEncryptParameter( ToStringAction method )
		{
			this.GenerateEncryptParameter = method;
			return this;
		}

		/// <summary>
		/// EncryptBinary is called only when IsEncrypt holds, but DecryptBinary is called whenever
		/// a reply carries the encryption header.
		/// </summary>
		public ProteusConnectionParams SetCryptBinary( ByteToByteAction EncryptBinary, ByteToByte2argsAction DecryptBinary )
		{
			this.EncryptBinary = EncryptBinary;
			this.DecryptBinary = DecryptBinary;
			return this;
		}
		
		public ProteusConnectionParams SetPreConnectionTask( PreConnectionAction task )
		{
			this.preConnectionTask = task;
			return this;
		}
		
		public ProteusConnectionParams SetPostConnectionTask( PostConnectionAction task )
		{
			this.postConnectionTask = task;
			return this;
		}

		public ProteusConnectionParams SetHttpMethod( HttpMethod method )
		{
			this.httpMethod = method;
			return this;
		}

		/************************************************************************/
		private string _GetContentType()
		{
			// Unknown connection types fall back to JSON.
			switch(this.connectionType)
			{
			case ConnectionType.JSON:
				return "application/json";
			case ConnectionType.MESSAGEPACK:
				return "application/x-msgpack";
			default:
				return "application/json";
			}
		}

		/// <summary>
		/// Eight random characters per call, which GetIV combines with connectionKey.
		/// </summary>
		private string _GenerateEncryptParameter()
		{
			return NetworkUtility.GenerateRandomString( 8 );
		}
		
		private byte[] _EncryptBinary( byte[] src )
		{
			if( !this.IsEncrypt() )
			{
				return src;
			}
			
			// AES-128 in CBC mode with PKCS7 padding. The key is the MD5 hash of connectionKey, 16
			// bytes to match 128 bits, and the IV comes from the current stored parameter, so both
			// sides need the same connectionKey and parameter.
			var aes = new AESCrypt(128, System.Security.Cryptography.CipherMode.CBC,System.Security.Cryptography.PaddingMode.PKCS7 , NetworkUtility.GetHash( this.connectionKey , HashType.MD5 ) , GetIV( this.CurrentEncryptParameter()) );
			return aes.Encrypt(src);
		}
		
		private byte[] _DecryptBinary( byte[] src , string decryptCode , string decryptParameter )
		{
			if( !this.IsEncrypt() )
			{
				return src;
			}
			
			// Uses the same key as encryption, but builds the IV from the parameter the reply
			// sent, not the stored one.
			var aes = new AESCrypt(128, System.Security.Cryptography.CipherMode.CBC,System.Security.Cryptography.PaddingMode.PKCS7 , NetworkUtility.GetHash( this.connectionKey , HashType.MD5 ), GetIV( decryptParameter ) );
			return aes.Decrypt(src);
		}

		/// <summary>
		/// The IV is the MD5 hash of connectionKey followed by the parameter, giving the 16 bytes
		/// an AES CBC IV needs.
		/// </summary>
		private byte[] GetIV( string parameter )
		{
			var source = this.connectionKey + parameter;
			var result = NetworkUtility.GetHash( source , HashType.MD5 );
			return result;
		}

		/*****************************************************************/
		// Method 정의
		public delegate byte[] DictionaryToByteAction( Dictionary<string, object> dic );
		/// <summary>
		/// Returns object; callers type-check the result, so null or a wrong type signals a failed
		/// parse.
		/// </summary>
		public delegate object ParseAction( Type type , byte[] src );
		
		public delegate byte[] ByteToByteAction( byte[] src );
		/// <summary>
		/// Called with the ciphertext and the two space-separated parts of the reply's encryption
		/// header.
		/// </summary>
		public delegate byte[] ByteToByte2argsAction( byte[] src , string decryptCode , string decryptParameter );
		
		public delegate string ToStringAction();
		
		public delegate void PreConnectionAction();
		/// <summary>
		/// Receives the response headers with lowercased keys.
		/// </summary>
		public delegate void PostConnectionAction( Dictionary<string, string> responseHeader );
	}
}
