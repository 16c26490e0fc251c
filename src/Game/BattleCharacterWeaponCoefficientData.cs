/*
 * Serializable pair of a weapon type and a float value for that type.
 */
using System;

namespace Game
{
	[Serializable]
	public class BattleCharacterWeaponCoefficientData
	{
		public GameEnum.WeaponType type;

		public float value;
	}
}
