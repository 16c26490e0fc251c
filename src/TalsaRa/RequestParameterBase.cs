using System.Collections.Generic;

namespace TalsaRa
{
	/// <summary>
	/// Ties each request to its response type. Subclasses supply the path, headers and body.
	/// response has a protected setter, so only a subclass can assign it.
	/// </summary>
	public abstract class RequestParameterBase<TResponse, TResponseDto> where TResponse:ResponseParameterBase<TResponseDto> where TResponseDto : ResponseDtoBase
	{
		public abstract string path { get; }

		protected RequestParameterBase ()
		{
		}

		/// <summary>
		/// パスと暗号化などの実装は基底クラスで行ってるから、子クラスではHTTPヘッダーを生成する
		/// </summary>
		/// <returns>HTTPヘッダー</returns>
		public abstract Dictionary<string, string> GenerateHeaderParameter ();

		/// <summary>
		/// Requestの暗号化をするかのフラグ
		/// falseにすると暗号化するためのパラメータがヘッダーに付かないので、
		/// サーバーで暗号化を行えない
		/// </summary>
		public virtual bool isEncrypt {
			get {
				return true;
			}
		}

		/// <summary>
		/// Requestの圧縮は毎回する
		/// </summary>
		/// <value><c>true</c> if is compress; otherwise, <c>false</c>.</value>
		public virtual bool isCompress {
			get {
				return true;
			}
		}

		/// <summary>
		/// 
		/// JSONのリクエストを作る事
		/// 
		/// </summary>
		/// <returns>The parameter.</returns>
		public abstract Dictionary<string, object> GenerateBodyParameter ();

		/// <summary>
		/// レスポンスパラメータを格納する
		/// </summary>
		/// <value>The response.</value>
		public TResponse response { get; protected set; }
	}
}
