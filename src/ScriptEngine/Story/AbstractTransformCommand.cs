/*
 * Gives transform commands one helper that builds a target vector axis by axis, passing each axis
 * of the current value to that axis's parameter as its fallback.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// 座標を指定するコマンドを実装する抽象クラス
  /// </summary>
  public abstract class AbstractTransformCommand : AbstractCommand<StoryEngine>
  {
    #region protectedメソッド
    /// <summary>
    /// 変更する情報を取得
    /// </summary>
    protected Vector3 GetToValue(Vector3 fromValue, FloatParameter x, FloatParameter y, FloatParameter z)
    {
      return new Vector3
      {
        x = x.GetValue(fromValue.x),
        y = y.GetValue(fromValue.y),
        z = z.GetValue(fromValue.z)
      };
    }
    #endregion // protectedメソッド
  }
}
