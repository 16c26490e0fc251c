/*
 * Hooks into Unity startup. Before the first scene loads, it initialises DOTween and calls
 * FOXManager.sendConversion. After that scene loads, it attaches a single log listener that is
 * never removed. The listener watches for disk-full IO exceptions and shows the back-to-title
 * error window with a contact button.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using TalsaRa.StringExtension;
using DG.Tweening;
using UnityEngine;

#pragma warning disable 4014
public static class DalnomexInitializer
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void OnRuntimeInitializeBeforeSceneLoad()
    {
        // note: シーンロード開始から数えた処理負荷を軽減するためにBeforeSceneLoad上で初期化
        DOTween.Init();

        FOXManager.sendConversion();
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void OnRuntimeInitializeAfterSceneLoad()
    {
        SubscribeDiskFullError();
    }

    private static void SubscribeDiskFullError()
    {
        // The prefixes cover the message with and without the "Unity: " tag and the System.IO
        // namespace.
        var diskFullErrors = new[]
        {
            "Unity: IOException: Disk full.",
            "Unity: System.IO.IOException: Disk full.",
            "IOException: Disk full.",
            "System.IO.IOException: Disk full."
        };

        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            // Only error and exception logs are checked; all other log types return at once.
            if (type != LogType.Exception && type != LogType.Error)
            {
                return;
            }

            if (string.IsNullOrEmpty(condition))
            {
                return;
            }

            var isDiskFull = false;

            foreach (var diskFullError in diskFullErrors)
            {
                // A prefix match is used, so any text after "Disk full." does not matter.
                if (condition.FastStartsWith(diskFullError))
                {
                    isDiskFull = true;
                    break;
                }
            }

            if (!isDiskFull)
            {
                return;
            }

            // A disk-full log that arrives before the screen manager and UI root exist is ignored,
            // and no popup is shown.
            if (!ScreenManager.HasInstance || ScreenManager.GetUIRootObject() == null)
            {
                return;
            }

            // GetOrDefault supplies "IOError" and "DiskFull" when the localized keys return
            // nothing.
            DalnomexErrorUtility.CreateBackTitleWindowWithContactButton(
                Localize.GetOrDefault("io_error.disk_full.title", "IOError"),
                Localize.GetOrDefault("io_error.disk_full.message", "DiskFull"));
        };
    }
}
#pragma warning restore 4014
