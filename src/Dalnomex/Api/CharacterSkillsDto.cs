/*
 * Carries a character's skill ids as strings: three skills, a leader entry and skill0, which takes
 * MessagePackMember id 4 despite its name.
 */
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	[System.Serializable]
	public class CharacterSkillsDto
	{
		#region シリアライズデータ
		[MessagePackMember(0)]
		public string skill1;
		[MessagePackMember(1)]
		public string skill2;
		[MessagePackMember(2)]
		public string skill3;
		[MessagePackMember(3)]
		public string leader;
		/// <summary>
		/// 通常攻撃のスキルID (always level 1 in battle)
		/// </summary>
		[MessagePackMember(4)]
		public string skill0;
        #endregion
    }
}
