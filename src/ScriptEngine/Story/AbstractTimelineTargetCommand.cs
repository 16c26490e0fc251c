using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// タイムラインの制御を行うコマンドを実装する抽象クラス
  /// </summary>
  public abstract class AbstractTimelineTargetCommand : AbstractCommand<StoryEngine>
  {
    #region プロパティ
    /// <summary>
    /// initialize()で初期化を行っているかどうか
    /// </summary>
    public bool IsInitializing
    {
      get;
      protected set;
    }
    #endregion // プロパティ

    #region パブリックメソッド
    /// <summary>
    /// タイムラインのスキャン中に呼ばれる初期化処理です
    /// </summary>
    public virtual void Initialize()
    { }

    /// <summary>
    /// タイムラインが開始された時に呼ばれます
    /// </summary>
    public virtual void OnStart()
    { }

    /// <summary>
    /// タイムラインのプレイヘッド位置更新ごとに呼ばれます
    /// </summary>
    public virtual void OnUpdate(float time)
    { }

    /// <summary>
    /// タイムラインの再生が完了した時に呼ばれます
    /// </summary>
    public virtual void OnComplete(bool isSeeking)
    { }

    /// <summary>
    /// タイムラインが指定した時刻から再生を開始するときに呼ばれます
    /// </summary>
    public virtual void GotoAndPlay(float time)
    { }

    /// <summary>
    /// タイムラインが指定した時刻でシークする際に呼ばれます
    /// </summary>
    public virtual void GotoAndStop(float time)
    { }

    /// <summary>
    /// タイムラインの先頭の状態に戻す
    /// </summary>
    public virtual void Reset()
    { }

    /// <summary>
    /// コマンドの再生時間を返す
    /// </summary>
    public virtual float GetDuration()
    {
      return 0.0f;
    }
    #endregion // パブリックメソッド
  }
}
