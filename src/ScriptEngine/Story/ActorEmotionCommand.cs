/*
 * Plays an emotion effect prefab on an actor, placed relative to one of its humanoid bones.
 * PreExecute reads the effect name and registers it with the resource manager ahead of time.
 * Execute later fetches the loaded prefab by that name and hands it to the effect manager. Skip
 * mode, an unknown actor or a missing asset each end Execute without playing anything.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// キャラクターにエモーションエフェクトを再生させるコマンド
  /// </summary>
  [CommandAttribute("actor", "actoremotion", "エモーションエフェクト再生")]
  public class ActorEmotionCommand : AbstractCommand<StoryEngine>
  {
    #region コマンドパラメータ

    /// <summary>
    /// キャラクターの識別名
    /// </summary>
    [RequiredParameter("対象のID")]
    public StringParameter id;

    /// <summary>
    /// エモーションエフェクトの名前
    /// </summary>
    [RequiredParameter("再生するエモーションエフェクト名")]
    public StringParameter emotion;

    /// <summary>
    /// 基準となるボーンの名前
    /// </summary>
    [OptionalParameter("表示位置の基準となるボーン名", "Head")]
    public EnumParameter<HumanBodyBones> bone;

    /// <summary>
    /// キャラクターのモデルに追従させるかどうか
    /// </summary>
    [OptionalParameter("モデルの動きに追従するかどうか", "true")]
    public BoolParameter tracking;

    /// <summary>
    /// X座標（ローカル座標系）
    /// </summary>
    [OptionalParameter("x座標値", "0")]
    public FloatParameter x;
    /// <summary>
    /// y座標（ローカル座標系）
    /// </summary>
    [OptionalParameter("y座標値", "0")]
    public FloatParameter y;
    /// <summary>
    /// z座標（ローカル座標系）
    /// </summary>
    [OptionalParameter("z座標値", "0")]
    public FloatParameter z;

    /// <summary>
    /// X軸の回転（ローカル座標系）
    /// </summary>
    [OptionalParameter("x軸の角度", "0")]
    public FloatParameter rx;
    /// <summary>
    /// Y軸の回転（ローカル座標系）
    /// </summary>
    [OptionalParameter("y軸の角度", "0")]
    public FloatParameter ry;
    /// <summary>
    /// Z軸の回転（ローカル座標系）
    /// </summary>
    [OptionalParameter("z軸の角度", "0")]
    public FloatParameter rz;

    /// <summary>
    /// エフェクトを再生しはじめるまでの時間
    /// </summary>
    [OptionalParameter("再生前の遅延時間", "0")]
    public FloatParameter delay;

    #endregion

    #region private フィールド

    /// <summary>
    /// Effect name read in PreExecute; Execute uses it both as the asset key and as the id passed
    /// to the effect manager.
    /// </summary>
    string _emotionId;

    #endregion

    #region public メソッド

    public override void PreExecute()
    {
      _emotionId = emotion.GetValue();
      Engine.Resource.Register(_emotionId, null, false);
    }

    public override void Execute()
    {
      // During skip the effect is not played at all.
      if (Engine.IsSkip)
      {
        return;
      }

      var actor = Engine.Actor.GetActor(id);
      if (actor == null)
      {
        return;
      }

      var effectObject = Engine.Resource.GetAsset<GameObject>(_emotionId);
      if (effectObject == null)
      {
        return;
      }

      // This bone transform is the anchor for both placement modes below.
      var transform = actor.Controller.GetHumanBoneTransform(bone.GetValue(HumanBodyBones.Head));
      var tracking = this.tracking.GetValue(true);
      var pos = new Vector3(x.GetValue(0.0f), y.GetValue(0.0f), z.GetValue(0.0f));
      var rot = new Vector3(rx.GetValue(0.0f), ry.GetValue(0.0f), rz.GetValue(0.0f));
      var delay = this.delay.GetValue(0.0f);

      // With tracking the bone's GameObject is passed and pos and rot go along as offsets to it;
      // without tracking only a world position, the bone's position at this moment plus pos, is
      // passed.
      if (tracking)
      {
        Engine.Effect.PlayEffect(_emotionId, effectObject, transform.gameObject, pos, rot, delay);
      }
      else
      {
        Engine.Effect.PlayEffect(_emotionId, effectObject, transform.position + pos, rot, delay);
      }
    }

    #endregion
  }
}
