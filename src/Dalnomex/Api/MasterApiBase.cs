/*
 * Base types for the master-table API classes. MasterRequest builds the masterGet body from a key
 * and a hash, MasterResponse<T> holds the cached dto and the callback, and ResponseMasterDtoBase
 * carries the hash and saved flag that each master dto inherits.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public abstract class MasterRequest : IApiRequestMethod {
		protected string _hash;

		public MasterRequest(string hash) {
			_hash = hash;
		}

		public string method { get { return "masterGet"; } }
		public int sequence { get; set; }

		/// <summary>
		/// Null unless a subclass overrides it, in which case the body sends a null key.
		/// </summary>
		public virtual string key { get { return null; } }

		/// <summary>
		/// Rebuilt on each read; a null or empty hash is stored back into _hash as an empty string
		/// before it is added.
		/// </summary>
		public Dictionary<string, object> body {
			get {
				var d = new Dictionary<string, object>();
				d.Add("key", key);
				if (string.IsNullOrEmpty(_hash)) {
					_hash = string.Empty;
				}
				d.Add("hash", _hash);

				return d;
			}
		}

	}

	public abstract class MasterResponse<T> : IApiResponseMethod<DalnomexResponseDto> where T : ResponseMasterDtoBase {
		protected Action<T> onSuccess;
		protected T currentDto;

		public abstract DalnomexResponseDto DebugResponse();

		public abstract void OnSuccess(DalnomexResponseDto data);
		
		protected abstract void OnMasterUpdated(T data);
	}
	

	[Serializable]
	public abstract class ResponseMasterDtoBase : ILocalSavable {
		public string hash;
		public bool saved;
	}
}
