// Stand-in for Unity's ad service: a video is always ready and is always watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string zone)
        {
            return true;
        }

        // Reports the video as finished at once.
        public static void Show(string zone, ShowOptions options)
        {
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}
