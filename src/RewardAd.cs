/*
 * Shows a Unity Ads rewarded video and hands control back to the caller through a callback once
 * the ad ends. The player gets 2 coins only when the video was watched to the end.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class RewardAd
{

    /// <summary>
    /// Holds one pending callback. A second ShowAd before the first ad ends replaces it, and it is
    /// cleared after being run once.
    /// </summary>
    static System.Action _callback;
    /// <summary>
    /// Shows the reward ad.
    /// </summary>
    /// <param name="callback">Callback runs after the ad is shown.</param>
    /// <param name="zone">Zone.</param>
    public static void ShowAd(System.Action callback,string zone = "rewardedVideo")
    {
        _callback = callback;
        var options = new ShowOptions { resultCallback = AdCallbackHandler };
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
        else
        {
            // No ad to show: the caller goes on at once.
            callback();
        }
    }

    // Process the reward
    // If the player watch the ad complete, add 2 coins to player
    static void AdCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");

                GameManager.Instance.AddCoins(2);
                break;

            case ShowResult.Skipped:
                Debug.Log("Ad Skipped");
                break;

            case ShowResult.Failed:
                Debug.Log("Ad failed");

                break;


        }

        // Cleared for every result, whether finished, skipped or failed, so any showing uses up
        // the availability flag.
        GameManager.Instance.SavedData.IsRewardVideoAvailable = false;
        if (_callback != null)
        {
            _callback();
            _callback = null;
        }
    }



}
