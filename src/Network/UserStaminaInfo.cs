/*
 * Derives current stamina and full-recovery timing from the server's stamina snapshot and the game
 * clock. The constructor picks a recovery base time and computes when stamina will be full.
 * lifecount and lifeRecoverRemainTime then recompute from the current time on each read, so the
 * shown value rises without new server data.
 */
using System;


namespace Network
{
	public class UserStaminaInfo
	{
		public UserStaminaInfo( Dalnomex.Api.UserBaseStaminaResponseData data )
		{
			this.data = data;
			if ( data.last_recovered < DalnomexDataManager.GetTimeInfo().Now - GameDefine.LIFE_RECOVER_TIME && _lifecount < maxLifecount ) {
				//最終更新時期から５分以上経過していてスタミナが全快でない場合はlast_decreasedを使う
				lastRecoveredTime = lastDecreasedTime;
			}
			else {
				lastRecoveredTime = data.last_recovered;
			}
			// At full stamina lifeRecoverTime stays 0, which the remaining-time getter treats as
			// nothing left to recover.
			if ( _lifecount < maxLifecount ) {
				//全回復するまでにかかる時間
				int recoveryQuantity = maxLifecount - _lifecount;
				// Example with a recovery interval R: max 10, current 7 and base time T give a
				// full-recovery time of T plus 3R.
				lifeRecoverTime = lastRecoveredTime + ( UInt64 )( recoveryQuantity ) * GameDefine.LIFE_RECOVER_TIME;
			}
		}

		Dalnomex.Api.UserBaseStaminaResponseData data { get; set; }

		/// <summary>
		/// Raw count from the snapshot; lifecount adds the recovery gained since then.
		/// </summary>
		public int _lifecount
		{
			get { return data.current; }
		}
		public int lifecount
		{
			get
			{
				if ( _lifecount >= maxLifecount ) {
					return _lifecount;
				}
				else {
					UInt64 remainTime = lifeRecoverRemainTime; //残りの回復時間
					if ( remainTime == 0 ) {
						return maxLifecount;
					}
					else {
						// Each whole interval still remaining is one point not yet recovered, and
						// the extra minus one counts the point in progress. Example: full at T+3R
						// and now at T+1.5R leaves 1.5R, integer division gives 1, so 10 minus 1
						// minus 1 is 8.
						int recoveryQuantity = ( int )( remainTime / GameDefine.LIFE_RECOVER_TIME );//スタミナの残り回復量
						return maxLifecount - recoveryQuantity - 1;
					}
				}
			}
		}

		public UInt64 lifeRecoverTime { get; private set; }

		public UInt64 lifeRecoverRemainTime
		{
			get
			{
				UInt64 time = DalnomexDataManager.GetTimeInfo().Now;
				// Zero means either stamina was full at construction or the recovery time has
				// passed; the subtraction runs only when it cannot go below zero.
				if ( lifeRecoverTime == 0 || time >= lifeRecoverTime ) {
					return 0;
				}
				else {
					return lifeRecoverTime - time;
				}
			}                                     //全快までの残り
		}

		public int maxLifecount
		{
			get { return data.max; }
		}
		public UInt64 lastDecreasedTime
		{
			get { return data.last_decreased; }
		}//スタミナを消費した時刻

		public UInt64 lastRecoveredTime { get; private set; }         //スタミナを回復した時刻
	}
}
