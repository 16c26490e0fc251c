/*
 * Shows a tutorial speech window loaded from a Resources prefab and plays parsed speech chunks one
 * by one in a coroutine. Init must run before OpenSpeak because it creates the CommonTextSpeak
 * parser the coroutine reads. For each chunk the coroutine sets or hides the texture, plays its
 * voice, fades the window in if hidden, types the text, then acts on the chunk's end tag. One
 * click handler serves both phases through _isWait and _isSkip.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;
using DG.Tweening;
using System;
using System.Runtime.CompilerServices;

public class TutorialTextSpeak : MonoBehaviourExtend {
	public static TutorialTextSpeak Create(GameObject parent) {
		TutorialTextSpeak speek = GameObject.Instantiate(Resources.Load<TutorialTextSpeak>("Prefabs/Tutorial/TutorialTextSpeak"));

		speek.MoveParentWithLocalTransform(parent);

		return speek;
	}

	/// <summary>
	/// Init runs before OnNext is assigned, so on a fresh instance the window starts at alpha 0 and
	/// the coroutine fades it in for the first chunk.
	/// </summary>
	public static TutorialTextSpeak CreateAndOpenSpeak(GameObject parent, string speakText, float posY = 0.0f, Action onNext = null, Action onEnd = null) {

		TutorialTextSpeak speak = Create(parent);

		speak.SetLocalPositionY(posY);
		speak.Init(speakText);
		speak.OnNext = onNext;
		speak.OnEnd = onEnd;
		speak.OpenSpeak();

		return speak;
	}
		
	/// <summary>
	/// Seconds per text list entry: a 10-entry list types in 0.6 seconds.
	/// </summary>
	const float TEXT_DURATION = 0.06f;

	[SerializeField]
	UILabel _textLabel;
	[SerializeField]
	GameObject _nextArrow;
	[SerializeField]
	UIWidget _widget;
	[SerializeField]
	TutorialTextSpeakButton _button;
	[SerializeField]
	UITexture _dalnomexTexture;

	CommonTextSpeak _commonTextSpeak;

	/// <summary>
	/// _isWait is true while the coroutine waits for a click after a chunk; _isSkip asks the
	/// current typing to finish at once.
	/// </summary>
	bool _isWait;
	bool _isSkip;

	Vector3 _arrowDefaultPos;

	public Action OnEnd { get; set; }
	public Action OnNext { get; set; }

	void Awake() {

		_arrowDefaultPos = _nextArrow.transform.localPosition;

		_nextArrow.SetActive(false);
	}

	public void SetAlpha(float alpha) {

		_widget.alpha = alpha;
	}

	public void SetPosY(float posY) {
		SetLocalPositionY(posY);
	}

    public void Init(string speakText) {

		_commonTextSpeak = new CommonTextSpeak(speakText);

		_button.onClick = OnClick;

		_textLabel.text = string.Empty;

		// Alpha 0 makes SpeakCroutine fade the window in before the first chunk; alpha 1 shows it
		// at once.
		_widget.alpha = (OnNext == null) ? 0 : 1;
    }

    public void OpenSpeak() {

		StartCoroutine(SpeakCroutine());
	}

	public void CloseSpeak(Action onClose) {

		WindowAnimation(0.0f, () => {

			InvocationHelper.InvokeSafe(onClose);

			_dalnomexTexture.enabled = false;

		});
	}

	public void OnClick() {

		// A click outside a wait, including one during the fade-in, sets _isSkip, so the next
		// typing is cut short.
		if(_isWait) {

			_isWait = false;

		} else {

			_isSkip = true;
		}
	}

	IEnumerator SpeakCroutine() {

		yield return null;

		var nextSpeak = _commonTextSpeak.GetNextSpeakData();

		while(nextSpeak != null) {

			// Other tag values leave the texture unchanged.
			switch (nextSpeak.DalnomexTag) {
			case CommonTextSpeak.TextSpeakData.StartTagType.DALNOMEX_NOMAL:

				SetDalnomexTexture(DalnomexResourceDefine.Image.GetDalnomexTexture("01"));

				_dalnomexTexture.enabled = true;

				break;
			case CommonTextSpeak.TextSpeakData.StartTagType.DALNOMEX_SMILE:

				SetDalnomexTexture(DalnomexResourceDefine.Image.GetDalnomexTexture("02"));

				_dalnomexTexture.enabled = true;

				break;
			case CommonTextSpeak.TextSpeakData.StartTagType.DALNOMEX_ANNOTATION:

				SetDalnomexTexture(DalnomexResourceDefine.Image.GetDalnomexTexture("03"));

				_dalnomexTexture.enabled = true;

				break;
			case CommonTextSpeak.TextSpeakData.StartTagType.DALNOMEX_NONE:
				
				_dalnomexTexture.enabled = false;

				break;
			}

			if(!string.IsNullOrEmpty( nextSpeak.VoiceId)) {

				SoundManager.StopVoice();

				SoundManager.PlayAssetVoice(nextSpeak.VoiceId);
			}

			// Typing starts only after the fade-in completes.
			if(_widget.alpha == 0) {

				bool opened = false;

				WindowAnimation(1.0f, () => {

					opened = true;
				});

				while(!opened) {

					yield return null;
				}
			}


			Tweener textAnim = StartTextAnimation(nextSpeak);

			while(textAnim.IsPlaying() && !_isSkip) {
				yield return null;
			}

			// Kills the typing tween and writes the whole text inside a fixed label markup prefix
			// and suffix.
			if(_isSkip) {
				
				textAnim.Kill();
				_textLabel.text = "[6d858d]" + nextSpeak.SpeakText + "[-]";
				_isSkip = false;
			}

			// WAIT and NEXT clear the text after a click, NEXT also calling OnNext; END fades the
			// window out and then calls OnEnd; STAY calls OnEnd at once and keeps the text.
			switch (nextSpeak.EndTag) {
			case CommonTextSpeak.TextSpeakData.EndTagType.WAIT:
				{
					var arrowAnim = StartArrowAnimation();

					_isWait = true;
					while(_isWait) {

						yield return null;
					}

					arrowAnim.Kill();

					_textLabel.text = string.Empty;

					break;
				}
			case CommonTextSpeak.TextSpeakData.EndTagType.NEXT:
				{
					var arrowAnim = StartArrowAnimation();

					_isWait = true;
					while(_isWait) {

						yield return null;
					}

					arrowAnim.Kill();

					InvocationHelper.InvokeSafe(OnNext);

					_textLabel.text = string.Empty;

					break;
				}
			case CommonTextSpeak.TextSpeakData.EndTagType.END:
				{
					var arrowAnim = StartArrowAnimation();

					_isWait = true;
					while(_isWait) {

						yield return null;
					}

					arrowAnim.Kill();

					CloseSpeak(OnEnd);
					break;
				}
			case CommonTextSpeak.TextSpeakData.EndTagType.STAY:
				{
					InvocationHelper.InvokeSafe(OnEnd);
					break;
				}
			}

			_isWait = false;

			nextSpeak = _commonTextSpeak.GetNextSpeakData();
		}
	}

	void SetDalnomexTexture(string path) {

		var texture = Resources.Load<Texture>(path);

		if(texture != null) {

			_dalnomexTexture.mainTexture = texture;

			_dalnomexTexture.MakePixelPerfect();
		}
	}

	Tweener StartTextAnimation(CommonTextSpeak.TextSpeakData data) {

		var list = data.GetTextList();

		int index = 0;

		// Tweens an index from 0 to Count - 1 and shows list[index] on each update.
		return DOTween.To(
			() => index
			, (i) => {
				
				_textLabel.text = list[i];
			}
			, list.Count - 1
			, TEXT_DURATION * list.Count).SetEase(Ease.Linear);
	}

	Tweener StartArrowAnimation() {

		_nextArrow.SetActive(true);

		var defY = _arrowDefaultPos.y;

		// Bounces the arrow 5 units down and back every 0.3 seconds without end; OnKill hides it
		// and restores its position when the coroutine kills the tween.
		return _nextArrow.transform.DOLocalMoveY(defY - 5, 0.3f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo).OnKill(() => {

			_nextArrow.SetActive(false);

			_nextArrow.transform.localPosition = _arrowDefaultPos;
		});
	}

	void WindowAnimation(float alpha, Action onEnd) {

		float currentAlpha = _widget.alpha;

		// Fades from the current alpha to the target over 0.3 seconds, then calls onEnd.
		DOTween.To(
			() => currentAlpha
			, (a) => {
				_widget.alpha = a;
			}
			, alpha
			, 0.3f).SetEase(Ease.InOutQuart).OnComplete(() => {

				InvocationHelper.InvokeSafe(onEnd);
			});
	}
}
