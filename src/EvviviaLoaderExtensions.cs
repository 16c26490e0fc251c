/*
 * Adds batch versions of PreDownload and LoadFromCacheOrDownload that start one call per name and
 * report each result through onPartialComplete. They call onComplete once, after the last callback
 * arrives, whatever its error.
 */
using System.Collections.Generic;

public static class EvviviaLoaderExtensions
{
    public static void PreDownload(this Evvivia.ILoader loader, IList<string> names, System.Action<string, Evvivia.DownloadError> onPartialComplete, System.Action onComplete, Evvivia.OnDownloadProgress onProgress = null)
    {
        var count = names.Count;
        if (count == 0)
        {
            if (onComplete != null) onComplete();
            return;
        }
        // The counter is shared by all the callbacks through the closure. onComplete waits for
        // every call to report back, so a call that never does leaves it uncalled.
        var completedCount = 0;

        for (var i = 0; i < count; i++)
        {
            // The name is declared inside the loop, so each callback reports its own name, not the
            // last one.
            var name = names[i];

            loader.PreDownload(name, (err) =>
            {
                ++completedCount;
                if (onPartialComplete != null) onPartialComplete(name, err);
                if (completedCount == count)
                    if (onComplete != null)
                        onComplete();
            }, onProgress);
        }
    }

    
    public static void LoadFromCacheOrDownload<T>(this Evvivia.ILoader<T> loader, IList<string> names, System.Action<string, T, Evvivia.LoadError> onPartialComplete, System.Action onComplete, Evvivia.OnDownloadProgress onProgress = null)
    {
        var count = names.Count;
        if (count == 0)
        {
            if (onComplete != null) onComplete();
            return;
        }
        var completedCount = 0;

        for (var i = 0; i < count; i++)
        {
            var name = names[i];

            loader.LoadFromCacheOrDownload(name, (obj, err) =>
            {
                ++completedCount;
                if (onPartialComplete != null) onPartialComplete(name, obj, err);

                // Completion depends only on the count, not on which names have reported. An empty
                // list has already completed above without calling the loader.
                if (completedCount == count)
                    if (onComplete != null)
                        onComplete();
            }, onProgress);
        }
    }
}
