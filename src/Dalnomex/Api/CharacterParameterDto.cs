/*
 * Carries eight integer character stats, from health to accuracy, each with a fixed
 * MessagePackMember id from 0 to 7 for MsgPack serialization.
 */
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	public class CharacterParameterDto
	{
		#region シリアライズデータ
		[MessagePackMember(0)]
		public int health;
		[MessagePackMember(1)]
		public int attack;
		[MessagePackMember(2)]
		public int defense;
		[MessagePackMember(3)]
		public int speed;
		[MessagePackMember(4)]
		public int critical_rate;
		[MessagePackMember(5)]
		public int critical_damage;
		[MessagePackMember(6)]
		public int resistance;
		[MessagePackMember(7)]
		public int accuracy;
        #endregion
    }
}
