
/*
 * Damage reduction limited to acting characters whose main attribute is BLUE.
 */
namespace Game.AttachEffect
{
    public class BlueImpregnable : ImpregnableBase
    {
#region ImpregnableBase
        protected override System.Nullable<GameEnum.Attribute> targetAttribute { get { return GameEnum.Attribute.BLUE; } }
#endregion
    }
}
