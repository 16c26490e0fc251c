// Stands in for SRDebugger's entry point (SRDebug.Instance) and its debug service, beside the game's own copies of
// the plug-in's other files here (they use the DefaultTabs and VisibilityChangedDelegate above). No panel is drawn:
// the service keeps whether the debug panel is shown and which tab it shows.
using SRDebugger;

public static class SRDebug {
    private static readonly SRDebugger.Services.DebugService _instance = new SRDebugger.Services.DebugService();

    public static SRDebugger.Services.DebugService Instance {
        get { return _instance; }
    }
}

namespace SRDebugger.Services {
    public class DebugService {
        public event VisibilityChangedDelegate PanelVisibilityChanged;

        public bool IsDebugPanelVisible { get; private set; }

        public DefaultTabs? ActiveTab { get; private set; }

        public void ShowDebugPanel(bool requireEntryCode = true) {
            ShowDebugPanel(DefaultTabs.SystemInformation, requireEntryCode);
        }

        public void ShowDebugPanel(DefaultTabs tab, bool requireEntryCode = true) {
            ActiveTab = tab;
            SetVisible(true);
        }

        public void HideDebugPanel() {
            SetVisible(false);
        }

        private void SetVisible(bool visible) {
            if (IsDebugPanelVisible == visible) {
                return;
            }
            IsDebugPanelVisible = visible;
            if (PanelVisibilityChanged != null) {
                PanelVisibilityChanged(visible);
            }
        }
    }
}
