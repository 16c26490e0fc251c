/*
 * Forwards adding, removing and dispatching touch handlers to the TouchButton on the same
 * GameObject, fetched on first use and cached. Adding returns the TouchEntry that RemoveEvent
 * later takes to drop just that handler, while RemoveAllEvents clears every one.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine
{
    /// <summary>
    /// The screen-wide touch area: commands register what a touch does while they run.
    /// </summary>
    [RequireComponent(typeof(TouchButton))]
    public class UITouchButton : UIElement
    {
        private TouchButton _target;

        public TouchButton Target
        {
            get
            {
                if (_target == null)
                {
                    _target = GetComponent<TouchButton>();
                }
                return _target;
            }
        }

        /// <summary>
        /// Only the Start event type can be added through this class; isOnce goes to
        /// TouchButton.AddEvent unchanged.
        /// </summary>
        public TouchButton.TouchEntry TouchStart(UnityAction action, bool isOnce = false)
        {
            return Target.AddEvent(TouchButton.TouchEventType.Start, action, isOnce);
        }

        public TouchButton.TouchEntry TouchStartOnce(UnityAction action)
        {
            return TouchStart(action, true);
        }

        public void RemoveEvent(TouchButton.TouchEntry entry)
        {
            Target.RemoveEvent(entry);
        }

        public void RemoveAllEvents()
        {
            Target.RemoveAllEvents();
        }

        public void DispatchEvent(TouchButton.TouchEventType type)
        {
            Target.DispatchEvent(type);
        }
    }
}
