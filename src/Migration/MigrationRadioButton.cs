/*
 * Wraps a CheckButtonBase as one option of a two-way choice. Initialize stores the option type and
 * sets the button's localized label and click handler, and SetStatus passes the on/off state to
 * the button.
 */
using UnityEngine;

namespace Migration
{
    public class MigrationRadioButton : MonoBehaviour
    {
        [SerializeField] private CheckButtonBase _button;

        private UIWidget _widget;

        private MIGRATION_SELECT_TYPE _type;

        private UIWidget Widget
        {
            get { return _widget ?? (_widget = GetComponent<UIWidget>()); }
        }

        private void _Start()
        {
        }

        public void Initialize(MIGRATION_SELECT_TYPE type, string defaultLocalize, System.Action onClick)
        {
            _type = type;
            _button.SetLocalizeText(defaultLocalize);
            _button.onClick = onClick;
            _Start();
        }

        public void SetStatus(bool active)
        {
            _button.SetStatus(active);
        }
    }
}
