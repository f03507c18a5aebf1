// Stand-in for the Unity Ads service (an ad service, not rebuilt): an ad is always ready and
// "showing" one reports Finished at once, unless the host's part set another result.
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
        /// <summary>For the host's part: the result the next ads report.</summary>
        public static ShowResult result = ShowResult.Finished;
        /// <summary>For the host's part: how many ads were shown.</summary>
        public static int showCount;

        public static bool isShowing { get { return false; } }

        public static bool IsReady(string p_sPlacement = null) { return true; }

        public static void Show(string p_sPlacement, ShowOptions p_oOptions)
        {
            showCount++;
            p_oOptions.resultCallback?.Invoke(result);
        }
    }
}
