namespace Migration
{
    /// <summary>
    /// 引き継ぎ方法選択区分
    /// </summary>
    public enum MIGRATION_SELECT_TYPE
    {
        /// <summary>
        /// Migration is zero and so is the default selection.
        /// </summary>
        Migration,      // ID/Password引き継ぎ
        DeviceLink,     // デバイスリンク引き継ぎ
    }
}
