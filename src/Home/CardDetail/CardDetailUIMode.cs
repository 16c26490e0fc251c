/*
 * Two card detail display modes, where PARAMETER is 0 and so the default.
 */
namespace Home.CardDetail
{
    /// <summary>
    /// カード詳細情報表示UIモード
    /// </summary>
    public enum CardDetailUIMode
    {
        PARAMETER = 0,
        SKILL
    }
}
