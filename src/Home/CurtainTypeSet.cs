/*
 * Holds the one or two types a curtain changes to; a secondType of NONE makes
 * StandByChangeMaterial stop after the first change.
 */
namespace Home
{
	public class CurtainTypeSet
	{
		public CurtainChanger.CurtainType firstType;
		public CurtainChanger.CurtainType secondType;


		public CurtainTypeSet(CurtainChanger.CurtainType firstType, CurtainChanger.CurtainType secondType)
		{
			this.firstType = firstType;
			this.secondType = secondType;
		}
	}
}
