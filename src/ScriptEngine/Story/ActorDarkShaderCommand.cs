/*
 * Registers the dark override shader on the actor named by id and applies the preset chosen by
 * type, DARK when unset; an unknown id does nothing.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// モデルに闇堕ちシェーダーを適用するコマンド
  /// </summary>
  [CommandAttribute("actor", "actordarkshader", "モデルに闇堕ちシェーダーを適用")]
  public class ActorDarkShaderCommand : AbstractCommand<StoryEngine>
  {
    #region コマンドパラメータ
    [RequiredParameter("対象のID")]
    public StringParameter id;

    [OptionalParameter("シェーダーの種類", "DARK")]
    public EnumParameter<Character.CharacterDarkShader.PresetType> type;
    #endregion // コマンドパラメータ

    #region public メソッド
    public override void Execute()
    {
      var actor = Engine.Actor.GetActor(id);
      if (actor == null)
      {
        return;
      }

      // The registered shader instance is returned, so the preset can be applied to it right away.
      var characterDarkShader = actor.Controller.RegisterOverrideShader<Character.CharacterDarkShader>();
      var shaderType = type.GetValue(Character.CharacterDarkShader.PresetType.DARK);
      characterDarkShader.OverrideByPreset(shaderType);
    }
    #endregion // public メソッド
  }
}
