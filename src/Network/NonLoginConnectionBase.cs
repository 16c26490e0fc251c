using System.Collections;
using System.Collections.Generic;
using TalsaRa;

namespace Network
{
	/// <summary>
	/// Connection for an API that needs no login (TApi names the path); the body and header
	/// parameters come from the subclass, and the answer is kept in Response.
	/// </summary>
	public abstract class NonLoginConnectionBase<TApi, TDto> : AbstractDalnomexConnection<AbstNonLoginApi<TDto>.RequestAPI, AbstNonLoginApi<TDto>.ResponseAPI, TDto>
		where TApi : AbstNonLoginApi<TDto>, new()
		where TDto : ProteusAPIDto
	{
		private bool _enableCache;

		public TDto Response { get; private set; }

		protected NonLoginConnectionBase(bool enableCache)
		{
			_enableCache = enableCache;
		}

		public virtual Dictionary<string, string> headerParameter { get { return null; } }

		public virtual Dictionary<string, string> bodyParameter { get { return null; } }

		/// <summary>
		/// Starts the connection and waits until it has finished.
		/// </summary>
		public IEnumerator DoExecute()
		{
			Execute(_enableCache, false);
			yield return this;
		}

		protected override AbstNonLoginApi<TDto>.RequestAPI CreateRequest(bool enableCache)
		{
			return new TApi().CreateRequestApi(dto => Response = dto, enableCache, headerParameter, bodyParameter);
		}

		protected override ProteusConnectionParams GetConnectionParams()
		{
			return DalnomexNetworkManager.GetConnectionParams(MonoBehaviourExtendSingleton<DalnomexNetworkManager>.Instance.DefaultSerializer);
		}

		/// <summary>
		/// Ends the error handling without a dialog: the connection stops as cancelled.
		/// </summary>
		protected IEnumerator EmptyCoroutine()
		{
			state = State.CANCEL;
			yield break;
		}
	}
}
