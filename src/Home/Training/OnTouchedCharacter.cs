namespace Home.Training
{
    /// <summary>
    /// キャラクターに触った時の処理を実装するためのハンドラー
    /// </summary>
    /// <param name="character">タッチしたキャラクター（スワイプイン中に走ってきたキャラは指定不可）</param>
    public delegate void OnTouchedCharacter(TrainingCharacter character);
}
