using System;
using UnityEngine;
using UnityEngine.Advertisements;


public static class UnityAdsController
{
    /// <summary>
    /// リワード広告を表示
    /// </summary>
    public static void ShowRewardedAd(Action<ShowResult> endCallback)
    {
        // When no ad is ready, endCallback is never invoked.
        if (Advertisement.IsReady("rewardedVideo") == false)
        {
            return;
        }

        var options = new ShowOptions
        {
            resultCallback = endCallback

        };
        Advertisement.Show("rewardedVideo", options);
    }
}
