using System;
using CAB.DTO;

namespace CAB.Bridge {
    /// <summary>
    /// What every native bridge offers: set-up, device values, action logs and local
    /// notifications.
    /// </summary>
    public interface IBridgeBase {
        string DeviceId { get; }
        string UserToken { get; }
        string MigrationKey { get; }

        void Init(string appId, string mineId, Environment env, BridgeCallback callback);
        void AddActionLog(ActionLog dto, BridgeCallback callback);
        int RegisterLocalNotification(DateTime date, string body, string title = "", string smallIcon = "");
        void CancelAllLocalNotification(bool clearIosBadge = false);
    }
}
