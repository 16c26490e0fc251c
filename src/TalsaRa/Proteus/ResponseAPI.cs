using System.Collections.Generic;
using System.Linq;

namespace TalsaRa.Proteus
{
	/// <summary>
	/// Hands the response of a RequestAPI to each call's response method, in sequence order.
	/// </summary>
	public class ResponseAPI<T> : ResponseParameterBase<T> where T : ResponseDtoBase
	{
		private List<ApiMethod<T>> _apis;

		public ResponseAPI(List<ApiMethod<T>> apis)
		{
			_apis = apis ?? new List<ApiMethod<T>>();
		}

		protected override void OnSuccess()
		{
			// OrderBy is stable: calls of one sequence keep the order they were added in.
			foreach (var api in _apis.OrderBy(a => a.request.sequence).ToList())
			{
				if (api.response != null)
				{
					api.response.OnSuccess(data);
				}
			}
		}
	}
}
