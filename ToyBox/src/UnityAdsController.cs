/*
 * Shows the rewarded video placement and reports the outcome through the caller's callback,
 * whether the ad is shown or not.
 */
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
        // If the placement is not ready, the callback gets Failed at once and Show is never
        // called.
        if (Advertisement.IsReady("rewardedVideo") == false)
        {
            endCallback(ShowResult.Failed);
            return;
        }

        // Once shown, the same callback gets the outcome from the ads library.
        var options = new ShowOptions
        {
            resultCallback = endCallback

        };
        Advertisement.Show("rewardedVideo", options);
    }
}
