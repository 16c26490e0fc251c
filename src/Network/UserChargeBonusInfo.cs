/*
 * A read-only view of one charge bonus entry that passes its id and count straight through from
 * the response object.
 */
using UnityEngine;

namespace Network
{
	public class UserChargeBonusInfo
	{
		private Dalnomex.Api.UserChargeBonusChargeBonusesResponseData _data;

		public UserChargeBonusInfo( Dalnomex.Api.UserChargeBonusChargeBonusesResponseData data )
		{
			_data = data;
		}

		public string chargeBonusId	  { get { return _data.charge_bonus_id; } }
		public int    count           { get { return _data.count; } }
	}
}
