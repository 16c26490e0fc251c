/*
 * Wraps one weapon effect entry. The value type string is parsed into an enum once at
 * construction, while the numeric value is read from the held response on each access.
 */
using UnityEngine;
using GameEnum;

namespace Network
{
	public class UserCharacterWeaponEffectInfo
	{
		public UserCharacterWeaponEffectInfo( Dalnomex.Api.UserCharacterCharactersWeaponEffectResponseData dto )
		{
			this.dto = dto;
			this.valueType = GameEnumExtend.Parse<GameEnum.AbilityEffectValueType> ( dto.value_type );
		}

		private Dalnomex.Api.UserCharacterCharactersWeaponEffectResponseData dto { get; set; } 

		public AbilityEffectValueType valueType { get; private set; }
		public int value { get { return dto.value; } }  
	}
}
