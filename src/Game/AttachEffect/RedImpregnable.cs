
/*
 * Damage reduction and use spending apply only to attackers whose main attribute is RED.
 */
namespace Game.AttachEffect
{
    public class RedImpregnable : ImpregnableBase
    {
#region ImpregnableBase
        protected override System.Nullable<GameEnum.Attribute> targetAttribute { get { return GameEnum.Attribute.RED; } }
#endregion
    }
}
