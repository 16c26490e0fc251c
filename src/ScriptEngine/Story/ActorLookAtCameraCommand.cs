/*
 * Turns the gaze of the actor named by id toward the currently active game camera, with weight as
 * the look ratio, defaulting to 1; an unknown id does nothing.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// モデルの視線をカメラに向けるコマンド
  /// </summary>
  [CommandAttribute("actor", "actorlookatcamera", "視線をカメラに向ける")]
  public class ActorLookAtCameraCommand : AbstractCommand<StoryEngine>
  {
    #region コマンドパラメータ
    [RequiredParameter("対象のID")]
    public StringParameter id;
    [OptionalParameter("見る割合を指定(0.0〜1.0)", "1")]
    public FloatParameter weight;
    #endregion // コマンドパラメータ

    #region public メソッド
    public override void Execute()
    {
      var actor = Engine.Actor.GetActor(id);
      if (actor == null)
      {
        return;
      }
      // The look target is the camera that is active when the command executes.
      var look = GameCameraController.Instance.GetActiveCameraTransform();
      actor.Controller.SetLookTarget(look, weight.GetValue(1.0f));
    }
    #endregion // public メソッド
  }
}
