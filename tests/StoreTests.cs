using System.Reflection;
using Assets.Content.Scripts.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Issue 7: the store, ads, analytics and sound, clicked as a user clicks them in the example, on
/// the game booted against the server stand-in. The billing stand-in answers unpaid unless a test
/// marks a product paid. The game's state is asserted; what leaves none (an ad shown, a screen
/// logged to analytics) is read from the log.
/// </summary>
public class StoreTests : GameFixture
{
    readonly StringWriter _log = new StringWriter();
    readonly TextWriter _console = Console.Error;

    public StoreTests()
    {
        Console.SetError(_log);
        StartServer();
        Restart();
    }

    public override void Dispose()
    {
        Console.SetError(_console);
        base.Dispose();
    }

    /// <summary>
    /// A new run of the game on the same saved data: the static events and the purchase state that
    /// outlive the engine's objects are cleared first, as a new process would have them.
    /// </summary>
    static void Restart()
    {
        Engine.Reset();
        foreach (var (type, name) in new[] { (typeof(UnityAds), "OnSuccess"), (typeof(UnityAds), "OnFail"), (typeof(GameManager), "OnShowAd"),
                     (typeof(Store), "OnPurchaseSuccess"), (typeof(StateButton), "OnButtonStateChanged"), (typeof(PlayerStatisticsHandler), "OnCurrencyCountChanged") })
            type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        UnityIAP.m_PurchaseInProgress = false;
        UnityIAP.onPurchaseEnd.RemoveAllListeners();
        BootToLogin();
    }

    static void Click(string line)
    {
        GameHost.Click(line);
        Engine.Run(1);
    }

    static int Coins => PlayerStatisticsHandler.GetCurrencyCount();

    static int Count(string text, string part) => text.Split(part).Length - 1;

    /// <summary>A friendly match played and left for the menu, where the ad after a match comes.</summary>
    static void PlayMatch()
    {
        Click("UIInputHandler.OnSelectFriendlyButtonClicked");
        Click("GameManager.BackToMenu");
    }

    [Fact]
    public void UnpaidStoreGivesNoCoinsAndLeavesTheAdsOn()
    {
        Click("UIInputHandler.OnStoreButtonClicked");
        Click("UIInputHandler.OnBuyItemButtonClicked 2");
        Click("UIInputHandler.OnOptionsButtonClicked");
        Click("press Remove ads");

        Assert.Equal(0, Coins);
        Assert.Contains("[UnityIAP][OnPurchaseFailed]coins_large", _log.ToString());
        Assert.Contains("[UnityIAP][OnPurchaseFailed]no_ads", _log.ToString());
        Assert.Equal(0, ZPlayerPrefs.GetInt("ADS_KEY"));
        Assert.True(AdMob.IsActive);
        Assert.False(UnityIAP.m_PurchaseInProgress);
    }

    /// <summary>
    /// Once per purchase: not again from the store of an earlier menu, and not again for a coin
    /// pack that a later run's store declines.
    /// </summary>
    [Fact]
    public void PaidCoinPackCreditsItsRewardOnce()
    {
        StandardPurchasingModule.MarkPaidForTest("coins_medium");
        Click("UIInputHandler.OnStoreButtonClicked");
        Click("UIInputHandler.OnBuyItemButtonClicked 1");
        Assert.Equal(500, Coins);
        Assert.Contains("CurrencyView: 500", GameHost.Screen());

        PlayMatch();
        Click("UIInputHandler.OnBuyItemButtonClicked 1");
        Assert.Equal(1000, Coins);

        Restart();
        Click("UIInputHandler.OnBuyItemButtonClicked 1");
        Assert.Equal(1000, Coins);
        Assert.Contains("[UnityIAP][OnPurchaseFailed]coins_medium", _log.ToString());
    }

    [Fact]
    public void RestoreShowsTheFailure()
    {
        Click("UIInputHandler.OnOptionsButtonClicked");
        Click("press Restore purchases");

        var restore = Object.FindObjectOfType<RestoreButton>();
        Assert.True(restore.onRestored.activeSelf);
        Assert.True(restore.onFail.activeSelf);
        Assert.False(restore.onSuccess.activeSelf);
        Assert.Contains("Restore finished | Restore failed", GameHost.Screen());
    }

    [Fact]
    public void RewardedAdForCoinsPaysAHundredShownOnTheStoreAndScreensAreLogged()
    {
        Click("UIInputHandler.OnStoreButtonClicked");
        Assert.Contains("CurrencyView: 0", GameHost.Screen());

        Click("UIInputHandler.OnWatchAdForCoinsButtonClicked");
        Assert.Equal(100, Coins);
        Assert.Contains("CurrencyView: 100", GameHost.Screen());
        Assert.Contains("[GoogleAnalyticsV4][LogScreen]Store", _log.ToString());
    }

    /// <summary>
    /// Unity's rewarded ad and AdMob's video, each more than once, reload the match and drop the
    /// result the match stored; a video closed before it finishes does not, and the next one does.
    /// </summary>
    [Fact]
    public void RewardedAdRestartsTheMatch()
    {
        int matchLoads = 0;
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == LevelLoader.MatchSceneName) matchLoads++; };
        Click("LoginScreen.Close");
        Click("StartScreen.OnStartButtonClicked");
        Click("UIInputHandler.OnNextMatchButtonClicked");
        Click("UIInputHandler.OnPlayMatchButtonClicked");
        GameManager.Instance.CurrentCompetition.SaveCurrentMatchResult(MatchResult.Lose, 0, 3);

        Click("UIInputHandler.OnWatchAdForRestartButtonClicked");
        Assert.Equal(MatchResult.None, (MatchResult)PlayerPrefs.GetInt(CupParameters.LastMatchResultSaveKey));
        Click("AdMob.ShowRewardBasedVideo");
        Click("AdMob.ShowRewardBasedVideo");
        Assert.Equal(4, matchLoads);

        GoogleMobileAds.Api.RewardBasedVideoAd.Instance.SkipNextForTest();
        Click("AdMob.ShowRewardBasedVideo");
        Assert.Equal(4, matchLoads);
        Click("AdMob.ShowRewardBasedVideo");

        Assert.Equal(5, matchLoads);
        Assert.Equal(0, Coins);
    }

    /// <summary>
    /// Shown from the set number of matches on, with the sound muted while it shows and put back
    /// only if it was on; a paid no-ads purchase ends it.
    /// </summary>
    [Fact]
    public void InterstitialAfterTheSetMatchesMutesAndRestoresTheSound()
    {
        PlayerPrefs.SetInt("MATCHES_COUNT", 4);
        PlayMatch();
        Assert.DoesNotContain("Showing ad...", _log.ToString());

        MatchesCounter.IncrementMatches();
        PlayMatch();
        Assert.Contains("Sound is On: Muting...", _log.ToString());
        Assert.Equal(1, Count(_log.ToString(), "Showing ad..."));
        Assert.True(AudioManager.share.IsBGMusicOn);

        Click("UIInputHandler.OnOptionsButtonClicked");
        Click("press Sound: on");
        PlayMatch();
        Assert.Equal(2, Count(_log.ToString(), "Showing ad..."));
        Assert.False(AudioManager.share.IsBGMusicOn);

        StandardPurchasingModule.MarkPaidForTest("no_ads");
        Click("UIInputHandler.OnOptionsButtonClicked");
        Click("press Remove ads");
        PlayMatch();
        Assert.Equal(1, ZPlayerPrefs.GetInt("ADS_KEY"));
        Assert.Equal(2, Count(_log.ToString(), "Showing ad..."));
    }

    [Fact]
    public void SoundButtonKeepsItsStateInvertedAndPassesItToTheAudio()
    {
        Click("UIInputHandler.OnOptionsButtonClicked");
        Click("press Sound: on");
        var button = Object.FindObjectOfType<SoundButton>();
        Assert.Equal(1, PlayerPrefs.GetInt(button.ButtonStateKey));
        Assert.False(AudioManager.share.IsBGMusicOn);
        Assert.Contains("soundButton: Sound: off", GameHost.Screen());

        Restart();
        Click("UIInputHandler.OnOptionsButtonClicked");
        Assert.False(AudioManager.share.IsBGMusicOn);
        Assert.Contains("soundButton: Sound: off", GameHost.Screen());

        Click("press Sound: off");
        Assert.Equal(0, PlayerPrefs.GetInt(button.ButtonStateKey));
        Assert.True(AudioManager.share.IsBGMusicOn);
    }
}
