namespace Network
{
    /// <summary>
    /// コネクションへの独自処理差し込み
    /// </summary>
    public delegate DalnomexConnectionError ConnectionIntercepter();
}
