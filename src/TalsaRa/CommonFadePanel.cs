/*
 * Plays a full-screen fade using an NGUI panel and a tinted texture whose alpha DOTween animates.
 * Create instantiates the prefab under a parent and fills in the settings. Start then sizes and
 * tints the texture, holds while waitStart is set, and runs AnimeCoroutine. That coroutine raises
 * alpha to targetAlpha, can call divideAction and hold, lowers alpha back to 0, and calls
 * endAction. Finally it destroys either the object or only this component. Pause, Play and
 * ForceFadeWaitEnd control the stored tweener and the fadeWait flag.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace TalsaRa
{
public class CommonFadePanel : MonoBehaviourExtend
{
	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private UITexture _whiteTexure;

	public int depth
	{
		get{
			return this._panel.depth;
		}
		set{
			this._panel.depth = value;
		}
	}

	public int renderQueue
	{
		get{
			return this._panel.startingRenderQueue;
		}
		set{
			this._panel.startingRenderQueue = value;
		}
	}

	public UIPanel panel
	{
		get{ 
			return this._panel;
		}
	}

	public float fadeOutTime = 0.3f;

	public float fadeInTime = 0.3f;

	public float fadeWaitTime = 0;

	public Color panelColor = Color.white;

	public bool fadeWait;

	public bool dontDestroy;

	public float targetAlpha = 1;

	public float waitAlpha = 0;

	public Action divideAction;

	public Action endAction;

	public bool waitStart = false;

	private Tweener _tweener;

	private float _fadeWaitEndTime;

	System.Collections.IEnumerator Start()
	{
		this._whiteTexure.color = panelColor;
		this._whiteTexure.alpha = waitAlpha;

		// The texture is 20% larger than the screen so it covers past every edge; a 1280 width
		// gives 1536 after int truncation.
		this._whiteTexure.width = (int)(ScreenManager.ScreenSize.x * 1.2f);
		this._whiteTexure.height = (int)(ScreenManager.ScreenSize.y * 1.2f);

		// The texture stays at waitAlpha until the caller clears waitStart.
		while (waitStart)
		{
			yield return 0;
		}

		this.StartCoroutine(this.AnimeCoroutine());
	}

	private System.Collections.IEnumerator AnimeCoroutine()
	{
		if (this.fadeOutTime > 0)
		{
			this._whiteTexure.alpha = 0f;
			this._tweener = DOTween.To(() => _whiteTexure.alpha, (x) => _whiteTexure.alpha = x, targetAlpha, this.fadeOutTime);

			yield return this._tweener.WaitForCompletion();

			this._tweener = null;
        }
		else
		{
			this._whiteTexure.alpha = targetAlpha;
		}


		// The middle phase runs only when both fades are nonzero. Alpha is forced to 1 whatever
		// targetAlpha was, then it waits fadeWaitTime and for fadeWait to clear.
		if (this.fadeInTime > 0 && this.fadeOutTime > 0)
		{
			this._whiteTexure.alpha = 1;

			if (this.divideAction != null)
			{
				this.divideAction();
			}

			if (this.fadeWaitTime > 0)
			{
				yield return new WaitForSeconds(this.fadeWaitTime);
			}

			while (this.fadeWait)
			{
				yield return 0;
			}
		}

		if (this.fadeInTime > 0)
		{
			this._tweener = DOTween.To(() => _whiteTexure.alpha, (x) => _whiteTexure.alpha = x, 0f, this.fadeInTime);

			yield return this._tweener.WaitForCompletion();

			this._tweener = null;
		}

		if (this.endAction != null)
		{
			this.endAction();
		}

		// With dontDestroy set, only this component is removed and the GameObject stays.
		if (this.dontDestroy == false)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Destroy(this);
		}
	}

	public void ForceFadeWaitEnd()
	{
		this.fadeWait = false;
	}

	public void Pause()
	{
		// A tweener exists only while a fade tween runs; otherwise it is null and only the
		// fadeWait hold applies.
		if (this._tweener != null)
		{
			this._tweener.Pause();
		}

		this.fadeWait = true;
	}

	public void Play()
	{
		if (this._tweener != null)
		{
			this._tweener.Play();
		}

		this.fadeWait = false;
	}

	public static CommonFadePanel Create(GameObject parent, int renderQueue, float fadeOutTime, float fadeInTime, float fadeWaitTime = 0, Action divideAction = null, Action endAction = null)
	{
		GameObject afp = (GameObject)Instantiate(Resources.Load("TalsaRa/CommonFadePanel"));
		CommonFadePanel com = afp.GetComponent<CommonFadePanel>();
		com.MoveParentWithLocalTransform(parent);

		NGUITools.SetLayer(afp, parent.layer);
		afp.transform.localPosition = new Vector3(0f, 0f, 0f);

		// Depth is fixed at 1000 here. Start runs after Create returns, so fields the caller sets
		// afterwards still take effect.
		com._panel.depth = 1000;

		com.renderQueue = renderQueue;
		com.fadeOutTime = fadeOutTime;
		com.fadeInTime = fadeInTime;
		com.fadeWaitTime = fadeWaitTime;
		com.divideAction = divideAction;
		com.endAction = endAction;

		return com;
	}

	public static CommonFadePanel Create(GameObject parent, int renderQueue)
	{
		return CommonFadePanel.Create (parent, renderQueue, 0.3f, 0.3f);
	}
}
}
