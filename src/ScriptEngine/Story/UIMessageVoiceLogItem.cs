using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
    /// <summary>
    /// A backlog line with a button that plays its voice again.
    /// </summary>
    public class UIMessageVoiceLogItem : UIMessageLogItem
    {
        [SerializeField] UIButton _voiceButton = null;

        public void SetPlayVoiceAction(UnityAction playVoiceAction) => _voiceButton.AddListener(playVoiceAction);
    }
}
