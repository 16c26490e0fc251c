using System;

namespace Home.Training
{
    /// <summary>
    /// キャラクター読み込み処理を実装するためのハンドラー
    /// </summary>
    /// <param name="characterId">キャラクターID</param>
    /// <param name="callback">結果受け取りコールバック処理</param>
    /// <returns>処理結果を示す返り値</returns>
    public delegate int TrainigCharacterLoadHandler(string characterId, Action<int> callback);
}
