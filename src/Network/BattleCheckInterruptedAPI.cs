/*
 * Supplies the request path for the interrupted-data check call.
 */
using UnityEngine;
using TalsaRa;

namespace Network
{
	public class BattleCheckInterruptedAPI : AbstNonLoginApi<BattleCheckInterruptedResponseDto>
	{
		public override string path { get { return "/checkInterruptedData"; } }
	}
}
