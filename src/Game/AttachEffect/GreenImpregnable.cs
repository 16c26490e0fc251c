
/*
 * Damage reduction that applies only when the acting character's main attribute is GREEN.
 */
namespace Game.AttachEffect
{
    public class GreenImpregnable : ImpregnableBase
    {
#region ImpregnableBase
        protected override System.Nullable<GameEnum.Attribute> targetAttribute { get { return GameEnum.Attribute.GREEN; } }
#endregion
    }
}
