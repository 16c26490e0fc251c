/*
 * Shows multi-line direction text whose lines fade in one after another, and lets a screen touch
 * finish the fade at once. Initialize splits the text and stores the timing, and Open builds one
 * text element per line and plays the fades as a serial tween. A touch during that tween stops it
 * and hands over to ShowAll. Both the serial tween and ShowAll's tween set _isComplete, which
 * WaitForComplete polls. Close destroys the elements and resets the flag. Initialize must run
 * before the first Open, since Open reads _textList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ScriptEngine.Story
{
    public class UIDirectionWindow : UIWindow<StoryEngine>
    {
        // Field / Property
        [SerializeField] UIElement _directions = null;
        [SerializeField] UIBreakIcon _breakIcon = null;
        [SerializeField] UIText _directionTextPrefab = null;
        List<UIText> _directionTextList = null;
        bool _isComplete = false;
        List<string> _textList = null;
        float _duration = 0f;
        float _interval = 0f;

        public List<UIText> DirectionTextList => _directionTextList ?? (_directionTextList = new List<UIText>());

        // Method
        public void Initialize(string text, float duration, float interval)
        {
            _textList = new List<string>(text.Split('\n'));
            _duration = duration;
            _interval = interval;
        }

        public void ShowBreakIcon() => _breakIcon.Show();
        public void HideBreakIcon() => _breakIcon.Hide();
        public void SetVisibleBreakIcon(bool isVisible) => _breakIcon.SetVisible(isVisible);

        // Method / Override
        public override void Open()
        {
            base.Open();

            // テキスト表示演出
            var tweens = new List<AbstractTween>();
            _textList.ForEach(text =>
            {
                var directionText = Object.Instantiate(_directionTextPrefab);
                directionText.SetText(text);
                directionText.Alpha = 0f;

                _directions.AddChild(directionText);
                DirectionTextList.Add(directionText);

                // Empty lines still get an element, which keeps the line spacing, but they get no
                // tween, so they add no time to the sequence.
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                tweens.Add(Engine.Tween.To(0f, 1f, _duration, x => directionText.Alpha = x).Delay(_interval));
            });
            var tween = Engine.Tween.Serial(tweens).OnComplete(() => _isComplete = true).Play();

            // 画面タッチでテキストを全表示
            Engine.UI.TouchScreen.TouchStartOnce(() =>
            {
                // The touch is ignored in auto mode or once the sequence has finished, so the fade
                // is cut short only while it is actually running.
                if (!Engine.Message.IsAuto && tween.IsPlaying)
                {
                    tween.Stop();
                    ShowAll();
                }
            });
        }

        void ShowAll()
        {
            // Only lines that are not fully shown are tweened, and each one resumes from its
            // current alpha.
            var textList = DirectionTextList.FindAll(x => x.Alpha < 1f);
            var tweens = new List<AbstractTween>();
            // The duration is scaled by what is left to fade, so the speed stays the same: a line
            // at alpha 0.4 with _duration 1 takes 0.6 seconds.
            textList.ForEach(text => tweens.Add(Engine.Tween.To(text.Alpha, 1f, (1f - text.Alpha) * _duration,
                x => text.Alpha = x)));
            Engine.Tween.Parallel(tweens).OnComplete(() => _isComplete = true).Play();
        }

        public override void Close()
        {
            base.Close();

            // Destroying and clearing the elements lets the next Open build a fresh set without
            // stale lines.
            DirectionTextList.ForEach(directionText => Object.Destroy(directionText.gameObject));
            DirectionTextList.Clear();

            HideBreakIcon();

            _isComplete = false;
        }

        public override CustomYieldInstruction WaitForComplete()
        {
            return new WaitUntil(() => _isComplete);
        }
    }
}
