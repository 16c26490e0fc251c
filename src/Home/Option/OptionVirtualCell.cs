/*
 * Empty virtual cell handed to the options drag area.
 */
using TalsaRa;

namespace Home.Option
{
    public class OptionVirtualCell : ListVirtualCellBase
    {

    }
}
