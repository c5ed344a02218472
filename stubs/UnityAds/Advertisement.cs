// Stand-in for the Unity Ads service (UnityEngine.Advertisements, legacy API): answers at once with a set result.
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// No ad is shown: Show prints the placement and answers through the callback with the result that
    /// NextResult names.
    /// </summary>
    public static class Advertisement
    {
        /// <summary>What the next ad answers: "Finished", "Skipped", "Failed" or "NotReady" (IsReady false).</summary>
        public static string NextResult = Environment.GetEnvironmentVariable("TOYBOX_ADS") ?? "Finished";

        public static bool IsReady(string placementId)
        {
            return !string.Equals(NextResult, "NotReady", StringComparison.OrdinalIgnoreCase);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result;
            // An unknown setting fails, as the service answers then (the game shows only ads that are ready).
            if (!Enum.TryParse(NextResult, true, out result) || !Enum.IsDefined(result))
            {
                result = ShowResult.Failed;
            }
            Console.WriteLine("[Ads] " + placementId + ": " + result);
            showOptions.resultCallback(result);
        }
    }
}
