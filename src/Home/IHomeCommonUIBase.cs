/*
 * Common home UI parts expose a settable alpha and a position reset.
 */
namespace Home
{
    /// <summary>
    /// ホーム共通UI(ヘッダー・フッター・メニュー・タイトル・戻るボタン)のインターフェース
    /// </summary>
    public interface IHomeCommonUIBase
    {
        float alpha { get; set; }

        void ResetPosition();
    }
}
