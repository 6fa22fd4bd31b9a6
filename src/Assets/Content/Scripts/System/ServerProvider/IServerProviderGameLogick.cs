using System.Collections.Generic;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using Assets.Content.Scripts.System.ServerProvider.ServerRequest;

namespace Assets.Content.Scripts.System.ServerProvider
{
    /// <summary>
    /// The server provider's calls for the game: each answers through its EventsHolder response event.
    /// </summary>
    public interface IServerProviderGameLogick
    {
        void ChangeCountry(int countryId);
        void SetRankings(List<TeamRanking> teamRanking);
        void SetPlayerStatistic(PlayerStatistic data);
        void ReloadSeasonFinalData();
    }
}
