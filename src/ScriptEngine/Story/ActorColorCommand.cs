/*
 * Changes an actor's model and outline multiply colors, either at once or through one tween that
 * animates both together. Without timelineId, Execute resolves the parameters and then either sets
 * the colors directly or plays the tween. With timelineId, PreExecute registers the command with
 * the timeline and Execute returns at once. The timeline then calls Initialize, which marks the
 * command invalid for an unknown actor, and steers the tween through OnStart, GotoAndPlay,
 * GotoAndStop, Reset and OnComplete.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
  /// <summary>
  /// モデルの色を変更するコマンド
  /// </summary>
  [CommandAttribute("actor", "actorcolor", "モデルの色の変更")]
  public class ActorColorCommand : AbstractTimelineTargetCommand
  {
    #region コマンドパラメータ
    [OptionalParameter("タイムライン制御用のID")]
    public StringParameter timelineId;
    [RequiredParameter("対象のID")]
    public StringParameter id;
    [OptionalParameter("モデルに乗算する色(16進数カラーコード)", "現在値(初期値は#FFFFFF)")]
    public ColorParameter color;
    [OptionalParameter("アウトラインに乗算する色(16進数カラーコード)", "現在値(初期値は#FFFFFF)")]
    public ColorParameter outlineColor;
    [OptionalParameter("アニメーションさせる時間(秒)", "0")]
    public FloatParameter time;
    [OptionalParameter("アニメーションの終了を待機するかどうか", "false")]
    public BoolParameter wait;
    #endregion // コマンドパラメータ

    #region private フィールド
    private string _actorId = "";
    private ActorManager.Actor _actor = null;
    private Color _color = Color.white;
    private Color _outlineColor = Color.white;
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
      // Timeline-bound instances are driven only through the timeline callbacks, never from here.
      if (timelineId.HasValue)
      {
        return;
      }

      InitializeParameter();
      if (_actor == null)
      {
        return;
      }

      var controller = _actor.Controller;
      // With no tween, which means a time of 0, or while skipping, the final colors are set
      // immediately.
      if (Engine.IsSkip || _tween == null)
      {
        controller.color = this._color;
        controller.outlineColor = this._outlineColor;
        return;
      }

      // The tween plays in both cases; only with wait does the command hold until it finishes
      // through ExecutionRoutine.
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

      var controller = _actor.Controller;
      this._color = color.GetValue(controller.color);
      this._outlineColor = outlineColor.GetValue(controller.outlineColor);
      _time = Mathf.Max(0.0f, time.GetValue(0.0f));
      // The timeline callbacks use _tween without a null check, so under a timeline a zero time is
      // raised to 0.001 s to make sure a tween is built.
      if (_time == 0.0f && timelineId.HasValue)
      {
        _time = 0.001f;
      }
      _wait = wait.GetValue(false);

      if (_time > 0.0f)
      {
        _tween = Engine.Tween.Parallel()
                    .AddTween(Engine.Tween.To(controller.color, _color, _time, (value) => controller.color = value))
                    .AddTween(Engine.Tween.To(controller.outlineColor, _outlineColor, _time, (value) => controller.outlineColor = value));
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
      if (isSeeking)
      {
        // Only a seek snaps to the tween's end here; a normal finish has already played through to
        // it.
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
