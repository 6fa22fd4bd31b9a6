/*
 * Shows the most recently finished season in two rating panels, one for its top teams and one for
 * its top players. Initialize must run first: it takes the season list and both finalist
 * dictionaries from DataBaseHolder. It then picks the season whose position equals the number of
 * entries in SeasonPlayersFinalists, and looks up that season's SeasonId in both dictionaries.
 * Each panel's rows are coloured from _ratingHighlightColors and filled in order of the finalists'
 * position field. The only navigation is to the hall of fame screen or back through the UI
 * controller.
 */
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.Core.UI.Screens.HallOfFame;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider.ServerRequest;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Assets.Content.Scripts.Core.UI.Screens.SeasonCompletedScreen
{
    public class SeasonCompletedScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [SerializeField]
        private SeasonInfoView _bestTeamsView;

        [SerializeField]
        private SeasonInfoView _bestPlayersView;


        [Header("Highlight Colors")]
        [SerializeField]
        private Color[] _ratingHighlightColors;


        /// <summary>
        /// Holds the same list object as DataBaseHolder, not a copy.
        /// </summary>
        private List<AllSeasonsInfo> _allSeasonsInfos;

        /// <summary>
        /// Keyed by SeasonId. The lists are the shared ones, so sorting them below reorders
        /// DataBaseHolder's data too.
        /// </summary>
        private IDictionary<int, List<SeasonTeamsFinalistsData>> _teamsFinalistses;

        private IDictionary<int, SeasonPlayersFinalistsData[]> _playersFinalists;

        /// <summary>
        /// Treated as the count of finished seasons, so index _activeSeasonsDelta - 1 is the latest
        /// one. An empty SeasonPlayersFinalists gives -1 and the list indexing below throws.
        /// </summary>
        private int _activeSeasonsDelta;
        

        public void Initialize()
        {
            InitializeSeeasonInfos();
            InitializeFinilists();

            _activeSeasonsDelta = Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonPlayersFinalists.Count;

            InitializeSeasonsInfo(_bestTeamsView, _allSeasonsInfos[_activeSeasonsDelta - 1]);
            // The SeasonId read from the list must be a key in both dictionaries, or the lookup
            // throws KeyNotFoundException.
            InitializeSeasonInfoViewRatingElementsWithTeams(_bestTeamsView, _teamsFinalistses[_allSeasonsInfos[_activeSeasonsDelta - 1].SeasonId]);
            InitializeSeasonInfoViewRatingElementsWithPlayers(_bestPlayersView, _playersFinalists[_allSeasonsInfos[_activeSeasonsDelta - 1].SeasonId]);
        }
        
        public void Close()
        {
            _uiController.CloseScreen();
        }

        public void OnGoToHallOfFameButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.HallOfFameScreen);
        }

        private void InitializeSeeasonInfos()
        {
            _allSeasonsInfos = Singleton<ApplicationController>.Instance.DataBaseHolder.AllSeasonsInfo;
        }

        private void InitializeFinilists()
        {
            _playersFinalists = Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonPlayersFinalists;
            _teamsFinalistses = Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonTeamsFinalists;
        }

        private void InitializeSeasonsInfo(SeasonInfoView seasonInfoView, AllSeasonsInfo seasonsInfo)
        {
            seasonInfoView.NameHolder.text = seasonsInfo.Name.ToUpper();
            seasonInfoView.StartDateHolder.text = ConvertDate(seasonsInfo.Start);
            seasonInfoView.EndDateHolder.text = ConvertDate(seasonsInfo.End);
        }

        /// <summary>
        /// Drops the first five characters and keeps the rest; a 10-character value keeps its last
        /// 5. A value shorter than five characters makes Substring throw.
        /// </summary>
        private string ConvertDate(string date)
        {
            return date.Substring(5);
        }

        private void InitializeSeasonInfoViewRatingElementsWithTeams(SeasonInfoView seasonInfoView, List<SeasonTeamsFinalistsData> seasonFinalists)
        {
            HighlightRatingElements(seasonInfoView.ElementInRatingViews);

            // Ascending by position, sorted in place on the shared list, so finalist order in
            // DataBaseHolder changes as well.
            seasonFinalists.Sort((c1, c2) => { return c1.position - c2.position; });

            // One finalist per row; fewer finalists than rows throws on the missing index, and
            // extra finalists are left out.
            for (int i = 0; i < seasonInfoView.ElementInRatingViews.Length; i++)
            {
                seasonInfoView.ElementInRatingViews[i].IconHolder.sprite = Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon((TeamInstance)seasonFinalists[i].teamId);
                seasonInfoView.ElementInRatingViews[i].NameHolder.text = Singleton<ApplicationController>.Instance.ContentProvider.GetTeamName(seasonFinalists[i].teamId).ToUpper();
                seasonInfoView.ElementInRatingViews[i].PointsHolder.text = seasonFinalists[i].ranking.ToString();
                seasonInfoView.ElementInRatingViews[i].PositionHolder.text = seasonFinalists[i].position.ToString();
            }
        }

        private void InitializeSeasonInfoViewRatingElementsWithPlayers(SeasonInfoView seasonInfoView, IList<SeasonPlayersFinalistsData> seasonFinalists)
        {
            HighlightRatingElements(seasonInfoView.ElementInRatingViews);

            // Sorting a copy leaves the shared array's order intact.
            List<SeasonPlayersFinalistsData> playersCopy = seasonFinalists.ToList();
            playersCopy.Sort((c1, c2) => { return c1.position - c2.position; });


            for (int i = 0; i < seasonInfoView.ElementInRatingViews.Length; i++)
            {
                seasonInfoView.ElementInRatingViews[i].IconHolder.sprite = Singleton<ApplicationController>.Instance.ContentProvider.GetCountryFlag(playersCopy[i].countryId);
                seasonInfoView.ElementInRatingViews[i].NameHolder.text = playersCopy[i].playerName.ToUpper();
                seasonInfoView.ElementInRatingViews[i].PointsHolder.text = playersCopy[i].ranking.ToString();
                seasonInfoView.ElementInRatingViews[i].PositionHolder.text = playersCopy[i].position.ToString();
            }
        }

        /// <summary>
        /// Colours row i with colour i, top rows first. With 3 colours and 5 rows, rows 0 to 2 are
        /// coloured. If there are fewer rows than colours, no row is coloured at all.
        /// </summary>
        private void HighlightRatingElements(IList<ElementInRatingView> ratingElements)
        {
            if (ratingElements.Count < _ratingHighlightColors.Length)
            {
                return;
            }

            for (int i = 0; i < _ratingHighlightColors.Length; i++)
            {
                ratingElements[i].SetTextColor(_ratingHighlightColors[i]);
                ratingElements[i].SetPositionFrame(_ratingHighlightColors[i]);
            }
        }
    }
}
