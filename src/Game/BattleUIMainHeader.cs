/*
 * Fades a header text widget in or out over 0.1 s. When the text is at least as wide as the
 * panel's clip region, it also runs a text slide sequence, which is killed on hide or on destroy.
 */
using UnityEngine;
using DG.Tweening;

#pragma warning disable 0649

namespace Game
{
	[RequireComponent( typeof( UIWidget ) )]
	public class BattleUIMainHeader : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel _text;
		[SerializeField]
		private UIPanel _panel;
		
		private UIWidget _widget;

		private Sequence _seq;

		//============================================================
		// MonoBehaviourイベント
		//============================================================
		void Awake()
		{
			_widget = GetComponent<UIWidget>();
			// Starts invisible until Show is called.
			_widget.alpha = 0;
		}
		
		void OnDestroy()
		{
			if (_seq != null) {
				_seq.Kill();
				_seq = null;
			}

			_text = null;
			_panel = null;
			_widget = null;
			_seq = null;
		}
		
		//============================================================
		// public
		//============================================================
		public void Show ()
		{
			_widget.alpha = 0;
			_widget.DOKill (true);
			DOTween.To(() => {return _widget.alpha;}, (float alpha) => { _widget.alpha = alpha;}, 1, 0.1f)
				.SetTargetAndReleaseAction(_widget);

			if (_seq != null) {
				_seq.Kill();
				_seq = null;
			}

			// baseClipRegion.z is the clip width, so only text that does not fit gets slid.
			if (_text.width >= _panel.baseClipRegion.z) {
				_seq = Utility.GetTextSlideTween (_text, 0, _panel.baseClipRegion.z);
				// OnKill clears the field however the sequence dies, so a later Show or Hide never
				// kills a dead sequence.
				_seq.OnKill(() => { _seq = null; });
				_seq.Play();
			}
		}

		public void Hide ()
		{
			_widget.DOKill (true);
			DOTween.To(() => {return _widget.alpha;}, (float alpha) => { _widget.alpha = alpha;}, 0, 0.1f)
				.SetTargetAndReleaseAction(_widget);

			if (_seq != null) {
				_seq.Kill();
				_seq = null;
			}
		}
		
		public void UpdateText(string text)
		{
			// Resetting the position removes any offset left by a previous slide before the new
			// text is measured.
			_text.transform.localPosition = Vector3.zero;
			_text.text = text;
			_text.UpdateNGUIText();
			_text.UpdateAnchors();
		}
	}
}
