/*
 * Shows a Unity Ads rewarded video and reports the outcome through static events. OnSuccess
 * receives the reason only when the video plays to the end; OnFail fires when the video is
 * skipped, fails or was not ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public enum WatchAdReason
{
    DoubleWinnings,
    MatchRestart,
    FreeCoins
}

public class UnityAds : MonoBehaviour
{
    private const string RewardedId = "rewardedVideo";

    public static event System.Action<WatchAdReason> OnSuccess;
    public static event System.Action OnFail;
  
    void Start()
    {
        // The second argument turns test mode off.
        Advertisement.Initialize(Advertisement.gameId, false);
    }

    public static void WatchAd(WatchAdReason reason)
    {
        // Nothing is shown without an OnSuccess subscriber.
        if (OnSuccess == null)
        {
            Debug.Log("OnSuccess has no listners!");
            return;
        }

        // The events are passed as delegate values, so subscribers added after this call are not
        // notified for this ad.
        ShowRewarded(reason, OnSuccess, OnFail);
    }

    private static void ShowRewarded(WatchAdReason reason, System.Action<WatchAdReason> onSuccess, System.Action onFail = null)
    {
        if (Advertisement.isInitialized && Advertisement.IsReady(RewardedId))
        {
            var options = new ShowOptions { resultCallback = result =>
                {
                    // Skipped and Failed both count as failure.
                    if (result == ShowResult.Finished)
                    {
                        if (onSuccess != null)
                        {
                            Debug.Log("Ad succeeded");
                            onSuccess(reason);
                        }
                    }
                    else if (onFail != null) {
                        Debug.Log("Ad Fails");
                        onFail();
                    }
                }
            };

            Advertisement.Show(RewardedId, options);
        }
        else if (onFail != null)
        {
            Debug.Log("Ad Fails");
            onFail();
        }
    }
}
