/*
 * A mission cell view is enabled with mission info, or disabled.
 */
using Network;

namespace Home.EndContent
{
    public interface IEndContentMissionCellView
    {
        // ターゲットを有効にする
        void Enable(EndContentMissionInfo mission);

        // ターゲットを無効にする
        void Disable();
    }
}
