namespace Home.Dressing
{
    /// <summary>
    /// メイン画面タブタイプ
    /// </summary>
    public enum TabType
    {
        /// <summary>
        /// DRESS is zero and so is the default tab.
        /// </summary>
        DRESS = 0,          // 着衣
        /// <summary>
        /// ACCE takes the value one.
        /// </summary>
        ACCE,               // アクセ
    }
}
