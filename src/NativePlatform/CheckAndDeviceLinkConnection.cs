namespace NativePlatform
{
    /// <summary>
    /// 引っ越し確認とデバイス連携
    /// Checking the device link and the migration key before a migration; Status is the outcome
    /// that PlatformConnectionManager.CheckAndDeviceLink hands to its callback.
    /// </summary>
    public class CheckAndDeviceLinkConnection
    {
        public enum Status
        {
            /// <summary>未実行</summary>
            NONE,
            /// <summary>連携、キーの確認ともに成功</summary>
            SUCCESS_ALL,
            /// <summary>デバイス連携がない</summary>
            NO_DEVICE_LINK,
            /// <summary>引っ越しキーの確認に失敗</summary>
            FAILURE_CHECK_MIGRATION_KEY,
            /// <summary>引っ越しキーの作成に失敗</summary>
            FAILURE_CREATE_MIGRATION_KEY,
        }
    }
}
