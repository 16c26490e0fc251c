
/*
 * Damage reduction and use spending apply only to attackers whose main attribute is WHITE.
 */
namespace Game.AttachEffect
{
    public class WhiteImpregnable : ImpregnableBase
    {
#region ImpregnableBase
        protected override System.Nullable<GameEnum.Attribute> targetAttribute { get { return GameEnum.Attribute.WHITE; } }
#endregion
    }
}
