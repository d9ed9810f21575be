// Stand-in for the ad service UnityEngine.Advertisements (an ad service, not rebuilt): an ad is
// always ready; Show prints the placement and calls back with Result, Finished unless a test sets
// another.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId) { Show(placementId, null); }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement shown: " + placementId + " -> " + Result);
            if (options != null && options.resultCallback != null)
                options.resultCallback(Result);
        }
    }
}
