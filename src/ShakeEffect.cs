/*
 * Drives a single shake tween that reports a random 2D offset to a caller callback each late
 * update. Starting a shake kills the previous one. Disabling the component pauses the tween and
 * enabling resumes it.
 */
using System;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 振動するエフェクト
/// </summary>
public class ShakeEffect : MonoBehaviour
{
	private Tween _shakeTween;

    public YieldInstruction Shake(Action<Vector2> onUpdate, float strength, float duration = 0.18f)
	{
		Stop();
		// The strength scale eases from 1 to 0 over duration; the returned instruction lets a
		// coroutine wait for the end.
		_shakeTween = _CreateShakeTween(onUpdate, strength, duration, 1f, 0f, null);
		return _shakeTween.WaitForCompletion();
	}

    /// <summary>
    /// 画面の振動（止まるまでループ）
    /// </summary>
    /// <param name="strength">振動の強さ</param>
    public void ShakeUntilStop(Action<Vector2> onUpdate, float strength, Action onStop)
	{
		Stop();
		// The scale stays at 1 and the tween loops without end, so only Stop or a kill ends it,
		// and onStop then runs.
		_shakeTween = _CreateShakeTween(onUpdate, strength, 1f, 1f, 1f, onStop);
		_shakeTween.SetLoops(-1);
    }

	private Tween _CreateShakeTween(Action<Vector2> onUpdate
		, float strength
		, float duration
		, float startStrength
		, float endStrength
		, Action onStop)
	{
		Action endAction = () =>
		{
			// Runs on completion or kill, so the last offset the callback receives is zero.
			onUpdate(Vector2.zero);
			onStop.InvokeSafe();
		};
		return DOTween.To(
				//From
				() => startStrength,
				//To オブジェクトから値を取る
				t =>
				{
					if (Mathf.Approximately(0, Time.timeScale))
					{
						//ゼロ同士の掛け算を行っているエラーがあるため
						return;
					}
					//（-1～+1のベクトル）*振動レンジ*強度 = 揺らす範囲
					onUpdate(UnityEngine.Random.insideUnitCircle.normalized * strength * t);
				},
				//振動強度
				endStrength,
				//振動時間
				duration)
				.SetEase(Ease.InCubic)
				.SetUpdate(UpdateType.Late)
				.OnComplete(() => endAction())
				.OnKill(() => endAction());
	}

	/// <summary>
	/// 停止
	/// </summary>
	public void Stop()
	{
		if (_shakeTween != null)
		{
			_shakeTween.Kill();
			_shakeTween = null;
		}
	}

	public void Pause()
	{
		if (_shakeTween != null)
		{
			// The IsPlaying checks keep the toggle one-way: Pause never resumes and Resume never
			// pauses.
			if (_shakeTween.IsPlaying())
			{
				_shakeTween.TogglePause();
			}
		}
	}

	public void Resume()
	{
		if (_shakeTween != null)
		{
			if (!_shakeTween.IsPlaying())
			{
				_shakeTween.TogglePause();
			}
		}
	}

    void OnDisable()
	{
		Pause();
    }

    void OnEnable()
    {
		Resume();
    }
}
