/*
 * Defines an actor from body, face, hair and extra part models and loads it. PreExecute builds the
 * model data, optionally lets a registered overwrite callback change it, and registers every asset
 * named by it with the resource manager. Execute then loads the actor under id from those asset
 * names as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// モデルの着せ替えをするコマンド
  /// </summary>
  [CommandAttribute("actor", "actor", "モデル定義")]
  public class ActorCommand : AbstractCommand<StoryEngine>
  {
    #region コマンドパラメータ
    [RequiredParameter("識別するためのID")]
    public StringParameter id;
    [OptionalParameter("体のモデル")]
    public StringParameter body;
    [OptionalParameter("顔のモデル")]
    public StringParameter face;
    [OptionalParameter("髪の毛のモデル")]
    public StringParameter hair;
    [OptionalParameter("その他のモデル")]
    public StringListParameter parts;
    [OptionalParameter("着せ替えを反映するかどうか", "false")]
    public BoolParameter overwrite;
    #endregion // コマンドパラメータ

    #region private フィールド
    List<string> _assetNames;
    List<string> _motionDisabledList;
    #endregion // private フィールド

    #region private メソッド
    public override void PreExecute()
    {
      var data = new ActorManager.ActorModelData(body, face, hair, parts);
      // The callback runs only when overwrite is true and a callback is set, and it runs before
      // the asset list is taken, so its changes decide what gets loaded.
      if (overwrite.GetValue(false) && Engine.Actor.OverwriteActorModelData != null)
      {
        Engine.Actor.OverwriteActorModelData(data);
      }

      _assetNames = data.GetAssetList();
      _assetNames.ForEach(x => Engine.Resource.Register(x, null, true));
      _motionDisabledList = data.Additions;
    }

    public override void Execute()
    {
      ExecutionRoutine = LoadActor();
    }

    IEnumerator LoadActor()
    {
      yield return Engine.Actor.LoadActor(id, _assetNames, _motionDisabledList);
    }
    #endregion // private メソッド
  }
}
