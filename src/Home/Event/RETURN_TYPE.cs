namespace Home.Event
{
    /// <summary>
    /// 遷移元指定
    /// </summary>
    public enum RETURN_TYPE
    {
        /// <summary>
        /// MY_PAGE is zero and so is the default when unset.
        /// </summary>
        MY_PAGE,            //マイページから遷移してきた
        /// <summary>
        /// QUEST takes the value one.
        /// </summary>
        QUEST,                  //クエストから遷移してきた
    }
}
