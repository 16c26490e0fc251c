using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace ScriptEngine
{
    /// <summary>
    /// Reports touches on its area to the handlers registered for each kind of touch. A handler
    /// added to run once is removed when it has run.
    /// </summary>
    public class TouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum TouchEventType
        {
            Start,
            End,
        }

        public class TouchEntry
        {
            public TouchEventType Type { get; set; }
            public UnityAction Action { get; set; }
            public bool IsOnce { get; set; }
        }

        protected List<TouchEntry> entries = new List<TouchEntry>();

        public TouchEntry AddEvent(TouchEventType type, UnityAction action, bool isOnce)
        {
            TouchEntry entry = new TouchEntry { Type = type, Action = action, IsOnce = isOnce };
            entries.Add(entry);
            return entry;
        }

        public void RemoveEvent(TouchEntry entry)
        {
            entries.Remove(entry);
        }

        public void RemoveAllEvents()
        {
            entries.Clear();
        }

        public void DispatchEvent(TouchEventType type)
        {
            // A copy, so handlers may add or remove entries while they run.
            List<TouchEntry> targets = entries.FindAll(x => x.Type == type);
            entries.RemoveAll(x => x.Type == type && x.IsOnce);
            targets.ForEach(x => x.Action());
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            DispatchEvent(TouchEventType.Start);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            DispatchEvent(TouchEventType.End);
        }
    }
}
