/*
 * Looks up the actor named by id and registers the ancient override shader on its controller, so
 * the shader is applied from then on.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// モデルに内なる自分シェーダーを適用するコマンド
  /// </summary>
  [CommandAttribute("actor", "actorancientshader", "モデルに内なる自分シェーダーを適用")]
  public class ActorAncientShaderCommand : AbstractCommand<StoryEngine>
  {
    #region コマンドパラメータ
    [RequiredParameter("対象のID")]
    public StringParameter id;
    #endregion // コマンドパラメータ

    #region public メソッド
    public override void Execute()
    {
      var actor = Engine.Actor.GetActor(id);
      // An unknown id ends the command without an error and without touching any shader.
      if (actor == null)
      {
        return;
      }

      actor.Controller.RegisterOverrideShader<Character.CharacterAncientShader>();
    }
    #endregion // public メソッド
  }
}
