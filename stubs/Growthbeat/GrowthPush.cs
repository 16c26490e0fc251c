// Stands in for the Growthbeat push SDK (GrowthPush) and the push-notification event tracker
// (PushNotificationManager). No push service is reached: the device has no token until one is registered
// by code, and tracked events are kept in memory.
using System.Collections.Generic;

public class GrowthPush
{
    static readonly GrowthPush instance = new GrowthPush();
    string deviceToken = string.Empty;

    public static GrowthPush GetInstance()
    {
        return instance;
    }

    /// <summary>The token the push service gave this device; empty while none is registered.</summary>
    public string GetDeviceToken()
    {
        return deviceToken;
    }

    /// <summary>Keeps a token as if the push service had registered the device.</summary>
    public void SetDeviceToken(string token)
    {
        deviceToken = token ?? string.Empty;
    }
}

public static class PushNotificationManager
{
    static readonly List<string> trackedEvents = new List<string>();

    /// <summary>Events tracked so far, oldest first.</summary>
    public static IList<string> TrackedEvents { get { return trackedEvents.AsReadOnly(); } }

    public static void TrackEvent(string eventName)
    {
        trackedEvents.Add(eventName);
    }
}
