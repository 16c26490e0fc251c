/*
 * Wraps the Button on the same GameObject, which RequireComponent keeps present, so click
 * listeners can be added without fetching it; the Button is looked up on first use and cached, and
 * fetched again if Unity reports it destroyed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ScriptEngine
{
    /// <summary>
    /// A button part; listeners run when it is clicked.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class UIButton : UIElement
    {
        private Button _target;

        public Button Target
        {
            get
            {
                if (_target == null)
                {
                    _target = GetComponent<Button>();
                }
                return _target;
            }
        }

        public void AddListener(UnityAction action)
        {
            Target.onClick.AddListener(action);
        }
    }
}
