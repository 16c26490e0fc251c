
/*
 * Damage reduction that applies only when the acting character's main attribute is BLACK.
 */
namespace Game.AttachEffect
{
    public class BlackImpregnable : ImpregnableBase
    {
#region ImpregnableBase
        protected override System.Nullable<GameEnum.Attribute> targetAttribute { get { return GameEnum.Attribute.BLACK; } }
#endregion
    }
}
