// Stand-in for the ad services (Unity Ads: UnityEngine.Advertisements; Google AdMob:
// GoogleMobileAds.Api): an ad loads at once and is shown and closed at once; a rewarded ad
// finishes, so the code behind it runs. Only RewardBasedVideoAd.SkipNextForTest (not AdMob API)
// closes a video before it finishes.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static string gameId { get; private set; }
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            isInitialized = true;
        }
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log($"Advertisement.Show: {placementId}");
            showOptions?.resultCallback?.Invoke(isInitialized ? ShowResult.Finished : ShowResult.Failed);
        }
        internal static void Reset() { gameId = null; isInitialized = false; }
    }
}

namespace GoogleMobileAds.Api
{
    using UnityEngine;

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log($"InterstitialAd.Show: {adUnitId}");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
        public void Destroy() => loaded = false;
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded, skipNext;
        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>Stand-in only, for tests: the next video shown is closed before it finishes,
        /// so it gives no reward. Engine.Reset clears it.</summary>
        public void SkipNextForTest() => skipNext = true;
        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("RewardBasedVideoAd.Show");
            if (!skipNext) OnAdRewarded?.Invoke(this, new Reward());
            skipNext = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
        internal static void Reset() => instance = null;
    }
}
