/*
 * Sets an actor's eye water amount, clamped to -1..1, either at once or through a tween. Without
 * timelineId, Execute resolves the parameters and then either assigns the value or plays the
 * tween, waiting on it only when wait is true. With timelineId, PreExecute registers the command
 * with the timeline and Execute returns at once. The timeline then calls Initialize, which marks
 * the command invalid for an unknown actor, and steers the tween through OnStart, GotoAndPlay,
 * GotoAndStop, Reset and OnComplete.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// モデルのハイライト調整のコマンド
  /// </summary>
  [CommandAttribute("actor", "actoreyewater", "目のハイライト調整")]
  public class ActorEyeWaterCommand : AbstractTimelineTargetCommand
  {
    #region コマンドパラメータ
    [OptionalParameter("タイムライン制御用のID")]
    public StringParameter timelineId;
    [RequiredParameter("対象のID")]
    public StringParameter id;
    [OptionalParameter("目の水分量(-1.0〜1.0)", "現在値(初期値は0.0)")]
    public FloatParameter eyeWater;
    [OptionalParameter("アニメーションさせる時間(秒)", "0")]
    public FloatParameter time;
    [OptionalParameter("アニメーションの終了を待機するかどうか", "false")]
    public BoolParameter wait;
    #endregion // コマンドパラメータ

    #region private フィールド
    private string _actorId = "";
    private ActorManager.Actor _actor = null;
    private float _eyeWater = 0.0f;
    private float _time = 0.0f;
    private bool _wait = false;
    private AbstractTween _tween;
    #endregion // private フィールド

    #region private メソッド
    public override void PreExecute()
    {
      if (timelineId.HasValue)
      {
        Engine.Timeline.Register(timelineId, this);
      }
    }

    public override void Execute()
    {
      if (timelineId.HasValue)
      {
        return;
      }

      InitializeParameter();
      if (_actor == null)
      {
        return;
      }

      if (Engine.IsSkip || _tween == null)
      {
        _actor.Controller.eyeWater = this._eyeWater;
        return;
      }

      var execution = _tween.Play().WaitForCompletion();
      if (_wait)
      {
        ExecutionRoutine = execution;
      }
    }

    /// <summary>
    /// 読み込んだ情報を確定
    /// </summary>
    private void InitializeParameter()
    {
      _actorId = id.GetValue();
      _actor = Engine.Actor.GetActor(_actorId);
      if (_actor == null)
      {
        return;
      }

      // An unset eyeWater keeps the controller's current value; any value is clamped, so 1.5
      // becomes 1.0 and -3 becomes -1.0.
      this._eyeWater = Mathf.Clamp(eyeWater.GetValue(_actor.Controller.eyeWater), -1.0f, 1.0f);
      _time = Mathf.Max(0.0f, time.GetValue(0.0f));
      // The timeline callbacks use _tween without a null check, so under a timeline a zero time is
      // raised to 0.001 s to make sure a tween exists.
      if (_time == 0.0f && timelineId.HasValue)
      {
        _time = 0.001f;
      }
      _wait = wait.GetValue(false);

      if (_time > 0.0f)
      {
        _tween = Engine.Tween.To(_actor.Controller.eyeWater, _eyeWater, _time, (value) =>
        {
          _actor.Controller.eyeWater = value;
        });
      }
    }

    public override void Initialize()
    {
      InitializeParameter();
      if (_actor == null)
      {
        IsInvalid = true;
      }
    }

    public override void OnStart()
    {
      _tween.GotoAndPlay(0.0f);
    }

    public override void OnComplete(bool isSeeking)
    {
      // Only a seek snaps to the end; ordinary playback has already reached it.
      if (isSeeking)
      {
        _tween.GotoAndStop(_tween.Duration);
      }
    }

    public override void GotoAndPlay(float time)
    {
      _tween.GotoAndPlay(time);
    }

    public override void GotoAndStop(float time)
    {
      _tween.GotoAndStop(time);
    }

    public override void Reset()
    {
      _tween.GotoAndStop(0f);
    }

    public override float GetDuration()
    {
      return _tween.Duration;
    }
    #endregion // private メソッド
  }
}
