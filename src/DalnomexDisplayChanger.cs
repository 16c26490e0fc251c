/*
 * Builds and runs screen transitions. Each static method of DalnomexDisplayChanger wraps a
 * transition logic object, logs the from/to pair, and hands the logic to
 * DisplayChanger.CreateChanger with endAction and 99. DalnomexDisplayChangeBlack hides the swap
 * behind a black CommonFadePanel. DalnomexHomeDisplayChanger hides it behind the home wipe from
 * Home.HomeDisplayChangeTransition. Both ChangeCoroutines follow the same order: wait for the
 * destination's onStartReady, let the source finish disabling, cover the screen, swap the anchors,
 * enable the destination, then uncover. ChangeEnd then completes the destination's enable.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

using TalsaRa;

/// <summary>
/// One time value is used for both the fade-out and fade-in halves, and renderQueue and depth are
/// passed on to the fade panel.
/// </summary>
public class DalnomexDisplayChangeBlack : DisplayChangeLogicBase
{
    public DalnomexDisplayChangeBlack(DisplayBase from, DisplayBase to,float time, System.Action commonUITask, int renderQueue = 3200,IDisplayChangeParameter parameter = null, int depth = 1000) : base(from ,to, parameter)
    {
        _outTime = time;
        _inTime = time;
        _depth = depth;
        _renderQueue = renderQueue;
        _uiTask = commonUITask;
    }

    public override IEnumerator ChangeCoroutine(DisplayChanger changer)
    {
        var fromAnchor = FromDisplay.GetDisplayAnchor();
        var toAnchor = ToDisplay.GetDisplayAnchor();

        // The destination starts shifted by one relative unit on x, so it stays off to the side
        // while the source is still shown.
        toAnchor.relativeOffset = new Vector2(1f, 0f);
        fromAnchor.relativeOffset = Vector2.zero;

		// The cast result is dereferenced inside the wait, so ToDisplay must be a
		// Home.HomeDisplayBase. The coroutine stalls here until it reports onStartReady.
		var toDisp = ToDisplay as Home.HomeDisplayBase;
		yield return new WaitUntil(() => {
			return toDisp.onStartReady;
		});

        yield return FromDisplay.StartCoroutine(FromDisplay.OnDisableStartCoroutine());

        bool loop = true;
        // Both callbacks clear loop. The first fires at the turnaround, when the screen is fully
        // black, and the second when the fade-in has finished. The hold between the halves is
        // _waitTime plus 0.05 seconds.
        CommonFadePanel fadePanel = CommonFadePanel.Create(changer.gameObject, _renderQueue, _outTime, _inTime, _waitTime + 0.05f, () =>
        {
            // 暗転後のロジックが走り始める
            // 折り返しタイミング（アウト後・イン前）
            loop = false;
        }, () =>
        {
            // 遷移完了
            loop = false;
        });
        // 色を覚えてくれない
        fadePanel.panelColor = Color.black;
        fadePanel.depth = _depth;

        // 暗転待つ
        while (loop)
        {
            yield return 0;
        }
        // Pausing at full black keeps the screen covered while the source is torn down and the
        // destination enables, however long that takes.
        fadePanel.Pause();

        // Swapping the offsets while the screen is black puts the destination in place and moves
        // the source aside, out of view.
        fromAnchor.relativeOffset = new Vector2(1f, 0f);
        toAnchor.relativeOffset = Vector2.zero;

        FromDisplay.OnDisableComplete();

        if(_uiTask != null)
        {
            _uiTask();
        }

        // Parameter is handed over before the enable coroutine, so the destination can read it
        // while starting.
        ToDisplay.Parameter = Parameter;
        yield return ToDisplay.StartCoroutine(ToDisplay.OnEnableStartCoroutine());
        FromDisplay.SetActive(false);
        
        // Final Completionを待つ
        loop = true;
        // loop was set back to true just before resuming. The completion callback clears it again,
        // so the coroutine ends only once the fade-in is done.
        fadePanel.Play();
        while (loop)
        {
            yield return 0;
        }
    }

    /// <summary>
    /// Only the destination is completed here, because the source's OnDisableComplete already ran
    /// while the screen was black.
    /// </summary>
    public override void ChangeEnd(DisplayChanger changer)
    {
        ToDisplay.OnEnableComplete();
    }

    private float _outTime, _inTime, _waitTime;
    private int _depth,_renderQueue;
    private System.Action _uiTask;
}

public class DalnomexDisplayChanger
{
    public const float FADE_DURATION = 0.3f;

    // DisplayChange
    public static DisplayChanger QuickSlide(DisplayBase from, DisplayBase to, bool left, IDisplayChangeParameter parameter, System.Action endAction)
    {
        var logic = new DisplayChangeQuickSlide(from, to, left, parameter);
        _LeaveBreadcrumb(logic);
        return DisplayChanger.CreateChanger(logic, endAction, 99);
    }

    public static DisplayChanger SwitchBlack(DisplayBase from, DisplayBase to, System.Action commonUITask, IDisplayChangeParameter parameter, System.Action endAction)
    {
        // Uses the 0.3 second FADE_DURATION for both fade halves, keeps the default render queue
        // of 3200, and sets the panel depth to 99.
        var logic = new DalnomexDisplayChangeBlack(from, to, FADE_DURATION, commonUITask, parameter: parameter, depth: 99);
        _LeaveBreadcrumb(logic);
        return DisplayChanger.CreateChanger(logic, endAction, 99);
    }

    // ホーム画面特別専用の遷移ロジック
    public static DisplayChanger SwitchHomeDisplay(DisplayBase from, DisplayBase to, System.Action commonUITask, GameObject parent, IDisplayChangeParameter parameter, System.Action endAction)
    {
        var logic = new DalnomexHomeDisplayChanger(from, to, commonUITask, parent, parameter);
        _LeaveBreadcrumb(logic);
        return DisplayChanger.CreateChanger(logic, endAction, 99);
    }

    /// <summary>
    /// A null logic or a null destination only logs a warning. The transition line is logged only
    /// when a source exists, so a change with no source logs nothing.
    /// </summary>
    private static void _LeaveBreadcrumb(DisplayChangeLogicBase logic)
    {
        var logger = LoggerManager.logger;
        if (logic == null)
        {
            logger.LogWarning("ChangeDisplay", "DisplayChangeLogic: null.");
            return;
        }
        var from = logic.FromDisplay;
        var next = logic.ToDisplay;
        if (next == null)
        {
            logger.LogWarning("ChangeDisplay", "NextDisplay: null.");
            return;
        }
        var nextName = next.GetType().Name;
        if (from != null)
        {
            logger.Log("Display: " + from.GetType().Name + " -> " + nextName);
        }
    }
}

/// <summary>
/// ホーム画面専用のディスプレイ遷移
/// </summary>
public class DalnomexHomeDisplayChanger : DisplayChangeLogicBase
{
    const float WAIT_TIME = 200f;

    bool left;
    private System.Action _uiTask;
    GameObject parent;
    Home.HomeDisplayChangeTransition transition;

    public DalnomexHomeDisplayChanger(DisplayBase from, DisplayBase to, System.Action commonUITask, GameObject parent, IDisplayChangeParameter parameter = null) 
        : base(from, to, parameter)
    {
        _uiTask = commonUITask;
        this.parent = parent;
    }

    public override IEnumerator ChangeCoroutine(DisplayChanger changer)
    {
        // The wipe object is created under parent first and kept in a field, so ChangeEnd can
        // destroy it.
        transition = Home.HomeDisplayChangeTransition.Create(parent);
        
        var toDisplayBase = ToDisplay as Home.HomeDisplayBase;
        yield return new WaitUntil(() =>
        {
            return toDisplayBase.onStartReady;

        });

        var fromAnchor = FromDisplay.GetDisplayAnchor();
        var toAnchor = ToDisplay.GetDisplayAnchor();

        // Fromを下がる
        yield return FromDisplay.StartCoroutine(FromDisplay.OnDisableStartCoroutine());

        // Fromが下がり終わるまで黒塗り
        bool inWait = false;
        // The coroutine waits on a flag set by the wipe's callback, so nothing below runs until
        // the screen is fully covered.
        transition.TransitionIn(() => inWait = true);
        yield return new WaitUntil(() => inWait);

        // 埋まるのでここで非表示にしておく
        FromDisplay.OnDisableComplete();
        
        // toDisplay上げる用意
        fromAnchor.relativeOffset = new Vector2(1f, 0f);
        toAnchor.relativeOffset = Vector2.zero;

        ToDisplay.Parameter = Parameter;

        // Toを上げる
        var startTime = DalnomexDataManager.GetTimeInfo().Now;
        yield return ToDisplay.StartCoroutine(ToDisplay.OnEnableStartCoroutine());
        var endTime = DalnomexDataManager.GetTimeInfo().Now;

        // Toが上がり終わっても待つ時間を追加
        if ((endTime - startTime) < WAIT_TIME)
        {
            // The enable time is padded to at least WAIT_TIME. Dividing by 1000 treats the
            // difference of Now values as milliseconds: an enable taking 50 adds a 0.15 second
            // wait, and one taking 250 adds none.
            yield return new WaitForSeconds((WAIT_TIME - (endTime - startTime)) / 1000f);
        }

        FromDisplay.SetActive(false);

        // One frame passes after the source is deactivated, before the UI task runs and the wipe
        // is removed.
        yield return 0;

        if (_uiTask != null)
            _uiTask.Invoke();


        // Toが上がってから黒を終わらせる
        bool outWait = false;
        // The wipe is taken off only after the destination is up, and the coroutine ends once the
        // out animation's callback fires.
        transition.TransitionOut(() => outWait = true);
        yield return new WaitUntil(() => outWait);
    }

    /// <summary>
    /// Completes the destination and destroys the wipe object created in ChangeCoroutine.
    /// </summary>
    public override void ChangeEnd(DisplayChanger changer)
    {
        ToDisplay.OnEnableComplete();
        transition.ChangeEnd();
    }
}
