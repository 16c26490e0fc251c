/*
 * Fills and animates a song detail balloon. SetSongInfo sets the labels and jacket and sizes the
 * description area and its collider to the text. It then hides the widget at alpha 0 and resets
 * the scroll one frame later. OpenAnimation restores the local position captured in Awake before
 * it fade-slides the balloon in from the bottom, and CloseAnimation slides it out.
 */
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using System.Collections;
using Network;

namespace Home.VRKaraoke
{
public class VRKaraokeBalloon : MonoBehaviourExtend
{
	[SerializeField] private UIWidget _widget;
	[SerializeField] private UILabel _songTitle;

	[SerializeField] private TextureAssetLoader _songIcon;
	[SerializeField] private UILabel _songDescription;
	[SerializeField] private UIWidget _songDescriptionErea;
	[SerializeField] private UIScrollView _songDescriptionScroll;

	[SerializeField] private UILabel _timeLabel;

	private Vector3 ballonPos;

	void Awake()
	{
		ballonPos = this.transform.localPosition;
	}

	public IEnumerator SetSongInfo(VRKaraokeInfo info)
	{
		_songTitle.text = info.songTitle;

		_songIcon.LoadAsset(info.jacketResourceId);

		_songDescription.text = info.songDetail;
		_timeLabel.text = this._GetTimeStr(info);

		// The area height follows the label, so a longer description produces a taller scrollable
		// area.
		_songDescriptionErea.height = this._songDescription.height;

		var collider = this._songDescriptionErea.GetComponent<BoxCollider>();
		collider.size = new Vector3(collider.size.x, this._songDescription.height, collider.size.z);
		// The collider's top edge sits at the origin and it extends downward. For a height of 200,
		// the center is at y = -100 and the box spans 0 to -200.
		collider.center = new Vector3(0, -_songDescription.height / 2.0f, 0);

		this._widget.alpha = 0;
		yield return 0;
		// The scroll is reset a frame after the text and sizes change, then the panel offset and
		// clip are zeroed.
		this._ResetScrollPanel();
	}

	// 分秒ローカライズ対応
	private string _GetTimeStr(VRKaraokeInfo info)
	{
		// Minutes and seconds are joined with localized units and no zero padding. For example, 3
		// min 5 s gives "3", the minute text, "5", the second text.
		string time = string.Empty;
		time += info.songLength.minutes;
		time += Localize.Get("system.time.minute");
		time += info.songLength.seconds;
		time += Localize.Get("system.time.second");

		return time;
	}

	private void _ResetScrollPanel()
	{
		this._songDescriptionScroll.ResetPosition();
		this._songDescriptionScroll.panel.transform.localPosition = Vector3.zero;
		this._songDescriptionScroll.panel.clipOffset = Vector2.zero;
	}

	public IEnumerator OpenAnimation()
	{
		// Kills tweens targeting this transform. Each open sequence targets it too, so a new open
		// stops the previous one.
		DG.Tweening.DOTween.Kill(this.transform);
		this._widget.transform.localPosition = this.ballonPos;
		var seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(this._widget, DalnomexCommonAnimation.SlideDirection.BOTTOM).SetTarget(this.transform);
		yield return seq.Play().WaitForCompletion();
	}

	public IEnumerator CloseAnimation()
	{
		var seq = DalnomexCommonAnimation.CommonTransition.FadeSlideOut(this._widget, DalnomexCommonAnimation.SlideDirection.BOTTOM);
		yield return seq.Play().WaitForCompletion();
	}
}
}
