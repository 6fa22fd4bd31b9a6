/*
 * Shows Google Mobile Ads interstitials on game overs and rewarded videos that restart a match,
 * unless a purchased no-ads item or a stored setting turns ads off. Awake sets up ZPlayerPrefs and
 * the stored on/off state. Start loads one interstitial and one rewarded video, and when
 * autoGameOver is set it subscribes to GameManager's show-ad events. Each ad type requests its
 * replacement when closed, so one is normally loading or ready.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMob : MonoBehaviour
{
    /// <summary>
    /// A snapshot taken in Awake; later calls to SetAdsActivityState or a later purchase do not
    /// update it.
    /// </summary>
    public static bool IsActive;

    public bool showOnAwake;
    public bool autoGameOver;

    /// <summary>
    /// An interstitial shows on every Nth qualifying game over, and zero or less turns
    /// interstitials off.
    /// </summary>
    public int gameOversToShow = 1;
    public ShopItem noAds;

    [SerializeField]
    private int _matchesToShowAd = 5;

    private int gameOverCounter = 0;

    static string _adsKey = "ADS_KEY";

    private InterstitialAd _interstitial;
    private RewardBasedVideoAd _rewardBasedVideoAd;

    private void Awake()
    {
        // Made once by ApplicationController and kept for the run, as its other managers are.
        DontDestroyOnLoad(gameObject);
        // Must run before SetDefaultActivityState and GetAdsActivityState touch the ads key.
        ZPlayerPrefs.Initialize("ZPLAYERPREFS_PASSWORD", SystemInfo.deviceUniqueIdentifier);

        SetDefaultActivityState();
        IsActive = !noAds.HasReceipt && GetAdsActivityState();
    }

    private void MuteSoundWhileAdShows()
    {
        bool currentSoundState = AudioManager.share.IsBGMusicOn;

        // Muted as the ad shows: the interstitial loaded when it was requested, so its OnAdLoaded
        // does not come again.
        UISoundHandler.ChangeSoundState(false);
        Debug.Log("Sound is On: Muting...");
   
        // Sound is restored only if music was on before the ad. The handler sits on the current
        // interstitial, which is destroyed and replaced on close.
        _interstitial.OnAdClosed += (sender, e) =>
        {
            if (!currentSoundState) return;

            UISoundHandler.ChangeSoundState(true);
            Debug.Log("Enabling sound...");
        };
    }

    // Use this for initialization
    void Start()
    {
        RequestInterstitial();
        RequestRewardBasedVideo();

        if (showOnAwake)
        {
            _interstitial.OnAdLoaded += (sender, e) =>
            {
                if (!noAds.HasReceipt)
                {
                    _interstitial.Show();
                }
            };
        }

        if (autoGameOver)
        {
            GameManager.OnShowAd += ShowAd;

            GameManager.Instance.OnShowAdMobRewarded += ShowRewardBasedVideo;
        }
    }
    private bool EnoughMatches()
    {
        return MatchesCounter.MatchesCount >= _matchesToShowAd;
    }
   
    public void ShowAd()
    {
        bool showAd = GetAdsActivityState() && !noAds.HasReceipt;
       
        // With gameOversToShow at 3, the third, sixth and ninth qualifying game overs show an ad.
        // The count advances even when no ad is loaded, so that turn is lost. The > 0 check keeps
        // the modulo from dividing by zero.
        if (EnoughMatches() && showAd && gameOversToShow > 0)
        {
            if (++gameOverCounter % gameOversToShow == 0 && _interstitial.IsLoaded())
            {
                MuteSoundWhileAdShows();
                _interstitial.Show();
                Debug.Log("Showing ad...");
            }
        }
    }
    private void RequestInterstitial()
    {
        string adUnitId = "ADMOB_INTERSTITIAL_AD_UNIT_ID";

        _interstitial = new InterstitialAd(adUnitId);

        // An interstitial shows only once, so on close it is destroyed and a fresh one is
        // requested.
        _interstitial.OnAdClosed += (sender, e) =>
        {
            _interstitial.Destroy();
            RequestInterstitial();
        };

        AdRequest request = new AdRequest.Builder().Build();

        _interstitial.LoadAd(request);
    }

    private void RequestRewardBasedVideo()
    {
        string adUnitId = "ADMOB_REWARDED_VIDEO_AD_UNIT_ID";

        _rewardBasedVideoAd = RewardBasedVideoAd.Instance;
        // RewardBasedVideoAd.Instance is shared, and this method runs again after each close.
        // Removing each handler before adding it keeps exactly one subscription of each.
        _rewardBasedVideoAd.OnAdRewarded -= OnSuccess;
        _rewardBasedVideoAd.OnAdRewarded += OnSuccess;
        _rewardBasedVideoAd.OnAdClosed -= OnRewardBasedVideoClosed;
        _rewardBasedVideoAd.OnAdClosed += OnRewardBasedVideoClosed;

        AdRequest request = new AdRequest.Builder().Build();

        _rewardBasedVideoAd.LoadAd(request, adUnitId);
    }

    private void OnRewardBasedVideoClosed(object sender, EventArgs e)
    {
        // A shown video is used up, watched to the end or not; the next one is requested for a later
        // restart.
        RequestRewardBasedVideo();
    }

    private void OnSuccess(object sender, EventArgs e)
    {
        GameManager.Instance.RestartMatch(WatchAdReason.MatchRestart);
    }

    public void ShowRewardBasedVideo()
    {
        // Does nothing if no video has loaded yet.
        if (_rewardBasedVideoAd.IsLoaded())
        {
            _rewardBasedVideoAd.Show();
        }
    }

    static bool GetAdsActivityState()
    {
        // A stored 0 means ads are on, and any other value means off.
        return ZPlayerPrefs.GetInt(_adsKey) == 0;
    }

    public static void SetAdsActivityState(int stateIndex)
    {
        ZPlayerPrefs.SetInt(_adsKey, stateIndex);
        ZPlayerPrefs.Save();
    }

    static void SetDefaultActivityState()
    {
        // Writes 0 only when no value exists, so a stored choice survives restarts.
        if (ZPlayerPrefs.HasKey(_adsKey))
            return;

        ZPlayerPrefs.SetInt(_adsKey, 0);
        ZPlayerPrefs.Save();
    }
}
