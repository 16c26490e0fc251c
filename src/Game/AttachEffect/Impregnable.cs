
/*
 * Damage reduction without an attribute restriction, using every ImpregnableBase default.
 */
namespace Game.AttachEffect
{
    public class Impregnable : ImpregnableBase
    {
    }
}
