using Dalnomex.Api;

namespace Network
{
    /// <summary>
    /// 「トレーニング結果」の情報更新コールバック
    /// </summary>
    /// <remarks>
    /// 戻り値として、dtoが更新を行った場合はtrue、更新する必要がない場合はfalseを返す
    /// </remarks>
    public delegate bool UpdateTrainingInfoHandler(UserTrainingTrainingResponseData dto);
}
