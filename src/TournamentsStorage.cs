/*
 * Reads the cup definitions from a JSON text asset and overlays each cup's saved unlock flag and
 * last result from PlayerPrefs, keyed by the cup's Tournament value as an int. Each read builds
 * new objects from the asset, so a change to a returned CupFeatures lasts only once SetCupFeature
 * writes it back. UnlockCupFeature checks the price against PlayerStatisticsHandler, spends it and
 * saves the unlocked cup.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The cup features from Resources/Tournaments/CupFeatures, with each cup's unlock state and last
/// result kept in PlayerPrefs.
/// </summary>
public class TournamentsStorage
{
    public static readonly TournamentsStorage Instance = new TournamentsStorage();

    private const string CupFeaturesFileName = "Tournaments/CupFeatures";
    private const string UnlockedKey = "CUP_UNLOCKED_";
    private const string ResultKey = "CUP_RESULT_";

    public static IList<CupFeatures> CupFeaturesList
    {
        // Every get loads and deserializes the asset again, so two reads never share objects.
        get { return LoadCupFeatures(); }
    }

    public static CupFeatures GetCupFeatures(Tournament tournament)
    {
        // First throws InvalidOperationException when no cup in the asset has this tournament
        // type.
        return CupFeaturesList.First(v => v.TournamentType == tournament);
    }

    public void SetCupFeature(CupFeatures cupFeatures)
    {
        var tournament = (int)cupFeatures.TournamentType;
        PlayerPrefs.SetInt(UnlockedKey + tournament, cupFeatures.IsUnlocked ? 1 : 0);
        // Written on every save, together with the unlock key, so LoadCupFeatures can take both
        // whenever the unlock key exists.
        PlayerPrefs.SetInt(ResultKey + tournament, (int)cupFeatures.LasTournamentResult);
    }

    public bool CanBeUnlocked(int tournamentNumber)
    {
        return PlayerStatisticsHandler.HasEnoughCurrencyCount(GetCupFeatures((Tournament)tournamentNumber).PriceToUnlock);
    }

    /// <summary>
    /// Spends the cup's price and unlocks it; with too few coins nothing changes.
    /// </summary>
    public void UnlockCupFeature(int tournamentNumber)
    {
        if (!CanBeUnlocked(tournamentNumber))
        {
            Debug.Log(string.Format("[{0}][UnlockCupFeature] Not enough coins for {1}", GetType().Name, (Tournament)tournamentNumber));
            return;
        }

        // This is a fresh copy, separate from the one CanBeUnlocked loaded, and it is the one
        // written back below.
        var cupFeatures = GetCupFeatures((Tournament)tournamentNumber);
        // A negative increment spends the price, so a cup priced 50 takes 50 coins.
        PlayerStatisticsHandler.IncrementCurrencyCount(-cupFeatures.PriceToUnlock);
        cupFeatures.IsUnlocked = true;
        SetCupFeature(cupFeatures);
    }

    private static List<CupFeatures> LoadCupFeatures()
    {
        var text = DataManagingUtility<TextAsset>.LoadDataFromResources<TextAsset>(CupFeaturesFileName).text;
        var cupFeatures = JsonConvert.DeserializeObject<List<CupFeatures>>(text);

        foreach (var features in cupFeatures)
        {
            var tournament = (int)features.TournamentType;
            // A cup that was never saved keeps the state given in the JSON.
            if (PlayerPrefs.HasKey(UnlockedKey + tournament))
            {
                features.IsUnlocked = PlayerPrefs.GetInt(UnlockedKey + tournament) == 1;
                features.LasTournamentResult = (TournamentResult)PlayerPrefs.GetInt(ResultKey + tournament);
            }
        }

        return cupFeatures;
    }
}
