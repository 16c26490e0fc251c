/*
 * Records successive master versions and latches a flag once a later version differs from the one
 * before it; Reset clears the flag.
 */
using Dalnomex.Api;

namespace Network
{
    public class MasterVersionInfo
    {
        private string _before;
        private string _after;
        private bool _changed;

        public MasterVersionInfo() {
            _before = string.Empty;
            _after = string.Empty;
            _changed = false;
        }

        public void UpdateMasterVersion(string version) {
            _before = _after;
            _after = version;
            // The first update has an empty _before and never counts as a change. For the versions
            // "A", "A", "B", the flag turns true on the third update and stays true until Reset.
            if (!_changed)
                _changed = !string.IsNullOrEmpty(_before) && _before != _after;
        }

        public bool IsVersionChanged() {
            return _changed;
        }

        public void Reset() {
            _changed = false;
        }
    }
}
