/*
 * Builds a scrollable backlog of story lines. Each Add method instantiates its own prefab, fills
 * it in and appends it to _logList. It returns the element, so the caller can later pass it to
 * RemoveLog. Open scrolls to the bottom, Close stops scroll momentum, Clear removes every entry,
 * and releasing Escape asks the engine to close the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScriptEngine.Story
{
    public class UILogWindow : UIWindow<StoryEngine>
    {
        // Field / Property
        [SerializeField] ScrollRect _scrollRect = null;
        [SerializeField] UIElement _logList = null;
        [SerializeField] UIMonologueLogItem _monologueLogItemPrefab = null;
        [SerializeField] UIMessageLogItem _messageLogItemPrefab = null;
        [SerializeField] UIMessageVoiceLogItem _messagevoiceLogItemPrefab = null;
        [SerializeField] UIDirectionLogItem _directionLogItemPrefab = null;

        // Method
        public UIElement AddMonologueLog(string text)
        {
            var logItem = Object.Instantiate(_monologueLogItemPrefab);
            logItem.SetText(text);
            return _logList.AddChild(logItem);
        }

        public UIElement AddMessageLog(string name, Color color, string text)
        {
            var logItem = Object.Instantiate(_messageLogItemPrefab);
            logItem.SetName(name, color);
            logItem.SetText(text);
            return _logList.AddChild(logItem);
        }

        /// <summary>
        /// The voice action is only handed to the item; the log window itself never calls it.
        /// </summary>
        public UIElement AddMessageVoiceLog(string name, Color color, string text, UnityEngine.Events.UnityAction playVoiceAction)
        {
            var logItem = Object.Instantiate(_messagevoiceLogItemPrefab);
            logItem.SetName(name, color);
            logItem.SetText(text);
            logItem.SetPlayVoiceAction(playVoiceAction);
            return _logList.AddChild(logItem);
        }

        public UIElement AddDirectionLog(string text)
        {
            var logItem = Object.Instantiate(_directionLogItemPrefab);
            logItem.SetText(text);
            return _logList.AddChild(logItem);
        }

        /// <summary>
        /// A null handle is ignored, so callers can pass one they never obtained.
        /// </summary>
        public void RemoveLog(UIElement logItem)
        {
            if (logItem != null)
            {
                _logList.RemoveChild(logItem);
            }
        }

        // Method / Override
        public override void Open()
        {
            base.Open();

            // メニュー開いた時に最下部までスクロールさせておく
            _scrollRect.verticalNormalizedPosition = 0f;
        }

        public override void Close()
        {
            base.Close();

            // スクロール慣性を完全に殺す
            _scrollRect.velocity = Vector2.zero;
        }

        public override void Clear()
        {
            base.Clear();

            _logList.RemoveAllChildren();
        }

        // Message
        void Update()
        {
            // GetKeyUp is true only on the frame the key is released, so one press closes the
            // window once.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Engine.CloseLogWindow();
            }
        }
    }
}
