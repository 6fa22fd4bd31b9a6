/*
 * Builds the hall-of-fame screen. The number of seasons shown is the count of seasons with player
 * finalists plus one. Those seasons are taken from the start of the season list, reversed, and
 * laid out as views spread over scrolling panels. Panels and views are instantiated only on the
 * first Initialize; later calls only rewrite names, dates and completion state. Two tab toggles
 * choose whether completed seasons list finalist teams or finalist players, sorted by position
 * into each view's rating elements, with the first few elements tinted by the highlight colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.Core.UI.Common.ScrollBarIndicator;
using Assets.Content.Scripts.Core.UI.Common.Toggles;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using ServerRequest = Assets.Content.Scripts.System.ServerProvider.ServerRequest;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.HallOfFame
{
    public class HallOfFameScreen : MonoBehaviour,IScreen
    {
        [SerializeField] private UIController _uiController;
        [Space]
        [SerializeField] private int _seasonInfoViewsInPanelCount;
        [Space]
        [SerializeField] private SeasonInfoPanel _seasonInfoPanelPrefab;
        [SerializeField] private SeasonInfoView _seasonInfoViewPrefab;
        [Space]
        [SerializeField] private Transform _panelsParentTransform;
        [Space]
        [SerializeField] private Common.ScrollBarIndicator.ScrollBarIndicator _scrollBarIndicator;
        [Space]
        [SerializeField] private TabTogglesGroup _tabTogglesGroup;
        [Space]
        [SerializeField,Header("Highlight Colors")] private Color[] _ratingHighlightColors;

        private SeasonInfoPanel[] _seasonInfoPanels;
        private SeasonInfoView[] _seasonInfoViews;

        private bool _seasonInfoViewsAreInitialized;

        /// <summary>
        /// Number of season views to show: the seasons marked completed (keys of the player
        /// finalists dictionary) plus one. It is recomputed on every Initialize, but the view
        /// arrays are sized from it only once.
        /// </summary>
        private int _activeSeasonsDelta;

        private Action[] _tabTogglesActions;
        /// <summary>
        /// Seasons after trimming and reversal; index i here matches view i in _seasonInfoViews.
        /// </summary>
        private List<AllSeasonsInfo> _allSeasonsInfos;
        private int _panelsCount;

        public void Initialize()
        {
            _activeSeasonsDelta = ApplicationController.Instance.DataBaseHolder.SeasonPlayersFinalists.Count + 1;

            UpdateSeasonInfoViews();

            InitializeTabTogglesGroup();

            // Runs after UpdateSeasonInfoViews because the panel count passed here is computed
            // there.
            _scrollBarIndicator.Initialize(_panelsCount);
        }

        public void Close()
        {
            _scrollBarIndicator.Deactivate();
            _tabTogglesGroup.Deactivate();
            _uiController.CloseScreen();
        }

        public void OnRatingButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.RatingScreen);
        }

        private void UpdateSeasonInfoViews()
        {
            // Creation happens once per screen instance, so reopening the screen reuses the same
            // panels and views instead of instantiating duplicates.
            if (!_seasonInfoViewsAreInitialized)
            {
                // Take(...).ToList() yields a new list, so the in-place Reverse below leaves the
                // holder's collection untouched. If fewer seasons exist than _activeSeasonsDelta,
                // Take simply returns them all.
                _allSeasonsInfos = ApplicationController.Instance.DataBaseHolder.AllSeasonsInfo.ToArray().ToList();
                var activeSeasonsInfos =
                    _allSeasonsInfos.Take(_activeSeasonsDelta).ToList();

                _allSeasonsInfos = activeSeasonsInfos;
                // After reversal the last season taken sits at index 0; the team and player fill
                // loops start at index 1.
                _allSeasonsInfos.Reverse();

                // Example with 4 views per panel: 4 seasons give 1 panel, 9 seasons give
                // (9-2)/3+1 = 3 panels (the first panel holds 4 views, each further one 3, as
                // placed below).
                _panelsCount = (_activeSeasonsDelta <= _seasonInfoViewsInPanelCount)
                    ? 1
                    : ((_activeSeasonsDelta - 2)/(_seasonInfoViewsInPanelCount - 1)) + 1;

                // Arrays are sized and panels created before views, because view placement reads
                // _seasonInfoPanels by index.
                InitializeSeasonInfoPanelsArray(_panelsCount);
                InitializeSeasonInfoViewsArray(_activeSeasonsDelta);

                InstantiateSeasonInfoPanels(_panelsCount);
                InstantiateSeasonInfoViews(_activeSeasonsDelta);

                _seasonInfoViewsAreInitialized = true;
            }

            InitializeSeasonsInfo(_allSeasonsInfos);
        }

        private void InitializeTabTogglesGroup()
        {
            _tabTogglesActions = new Action[]
            {
                UpdateTeamSeasonsInfo,
                UpdatePlayerSeasonsInfo,
            };

            _tabTogglesGroup.Initialize(_tabTogglesActions);
        }

        /// <summary>
        /// Writes the upper-cased name, trimmed dates and completion state into each view by
        /// matching index, so seasonsInfos must hold at least as many entries as there are views. A
        /// season counts as completed when its id is a key of the player finalists dictionary. Only
        /// views left uncompleted get the days-left text, taken from the holder's SeasonEndTime.
        /// </summary>
        private void InitializeSeasonsInfo(List<AllSeasonsInfo> seasonsInfos)
        {
            for (int i = 0; i < _seasonInfoViews.Length; i++)
            {
                _seasonInfoViews[i].NameHolder.text = seasonsInfos[i].Name.ToUpper();
                _seasonInfoViews[i].StartDateHolder.text = ConvertDate(seasonsInfos[i].Start);
                _seasonInfoViews[i].EndDateHolder.text = ConvertDate(seasonsInfos[i].End);

                _seasonInfoViews[i].SetCompletedState(ApplicationController.Instance.DataBaseHolder.SeasonPlayersFinalists
                    .ContainsKey(seasonsInfos[i].SeasonId));

                if (!_seasonInfoViews[i].IsCompleted)
                {
                    _seasonInfoViews[i].DaysLeftHolder.text = ApplicationController.Instance.DataBaseHolder.SeasonEndTime.Days.ToString();
                }
            }
        }

        /// <summary>
        /// Drops the first five characters of the stored string: a 10-character input yields its
        /// last 5. An input shorter than five characters throws ArgumentOutOfRangeException.
        /// </summary>
        private string ConvertDate(string date)
        {
            return date.Substring(5);
        }

        private void UpdateTeamSeasonsInfo()
        {
            var teamsFinalists =  ApplicationController.Instance.DataBaseHolder.SeasonTeamsFinalists;

            // With no team finalists the views keep whatever rating elements they last showed.
            if (teamsFinalists.Count == 0)
            {
                return;
            }

            InitializeSeasonInfoViewsWithTeamsData(teamsFinalists);
        }

        private void UpdatePlayerSeasonsInfo()
        {
            var playersFinalists = ApplicationController.Instance.DataBaseHolder.SeasonPlayersFinalists;

            if (playersFinalists.Count == 0)
            {
                return;
            }

            InitializeSeasonInfoViewsWithPlayersData(playersFinalists);
        }

        private void InitializeSeasonInfoViewsWithTeamsData(IDictionary<int, List<ServerRequest.SeasonTeamsFinalistsData>> teamsFinalistses)
        {
            // Index 0 is skipped, as are seasons not marked completed. Every completed season's id
            // must be a key in the team dictionary, otherwise the indexer throws
            // KeyNotFoundException.
            for (int i = 1; i < _allSeasonsInfos.Count; i++)
            {
                if (!_seasonInfoViews[i].IsCompleted)
                {
                    continue;
                }

                InitializeSeasonInfoViewRatingElementsWithTeams(_seasonInfoViews[i], teamsFinalistses[_allSeasonsInfos[i].SeasonId]);
            }
        }

        /// <summary>
        /// Same walk as the team version, but over player finalists, whose keys are also what mark
        /// a season completed.
        /// </summary>
        private void InitializeSeasonInfoViewsWithPlayersData(IDictionary<int, ServerRequest.SeasonPlayersFinalistsData[]> playersFinalists)
        {
            for (int i = 1; i < _allSeasonsInfos.Count; i++)
            {
                if (!_seasonInfoViews[i].IsCompleted)
                {
                    continue;
                }

                InitializeSeasonInfoViewRatingElementsWithPlayers(_seasonInfoViews[i], playersFinalists[_allSeasonsInfos[i].SeasonId]);
            }
        }

        private void InitializeSeasonInfoViewRatingElementsWithTeams(SeasonInfoView seasonInfoView, List<ServerRequest.SeasonTeamsFinalistsData> seasonFinalists)
        {
            // Tinting applies to element positions, not to finalists, so once the finalists are
            // sorted it lands on the best-placed entries.
            HighlightRatingElements(seasonInfoView.ElementInRatingViews);

            // Sorts ascending by position in place, so the list stored in the holder's dictionary
            // is reordered too; positions 3, 1, 2 become 1, 2, 3. The loop below needs at least as
            // many finalists as rating elements.
            seasonFinalists.Sort((c1, c2) => c1.position - c2.position);

            for (int i = 0; i < seasonInfoView.ElementInRatingViews.Length; i++)
            {
                seasonInfoView.ElementInRatingViews[i].IconHolder.sprite =
                    ApplicationController.Instance.ContentProvider.GetTeamIcon((TeamInstance)seasonFinalists[i].teamId);
                seasonInfoView.ElementInRatingViews[i].NameHolder.text =
                    ApplicationController.Instance.ContentProvider.GetTeamName(seasonFinalists[i].teamId).ToUpper();
                seasonInfoView.ElementInRatingViews[i].PointsHolder.text = seasonFinalists[i].ranking.ToString();
                seasonInfoView.ElementInRatingViews[i].PositionHolder.text = seasonFinalists[i].position.ToString();
            }
        }

        private void InitializeSeasonInfoViewRatingElementsWithPlayers(SeasonInfoView seasonInfoView, IList<ServerRequest.SeasonPlayersFinalistsData> seasonFinalists)
        {
            HighlightRatingElements(seasonInfoView.ElementInRatingViews);

            // ToList gives a sortable copy of the incoming finalists, leaving the stored array in
            // its original order.
            var convertedArray = seasonFinalists.ToList();

            convertedArray.Sort((c1, c2) => c1.position - c2.position);

            for (int i = 0; i < seasonInfoView.ElementInRatingViews.Length; i++)
            {
                seasonInfoView.ElementInRatingViews[i].IconHolder.sprite =
                    ApplicationController.Instance.ContentProvider.GetCountryFlag(convertedArray[i].countryId);
                seasonInfoView.ElementInRatingViews[i].NameHolder.text = convertedArray[i].playerName.ToUpper();
                seasonInfoView.ElementInRatingViews[i].PointsHolder.text = convertedArray[i].ranking.ToString();
                seasonInfoView.ElementInRatingViews[i].PositionHolder.text = convertedArray[i].position.ToString();
            }
        }

        private void InstantiateSeasonInfoViews(int viewsCount)
        {
            for (int i = 0; i < viewsCount; i++)
            {
                // Each panel after the first takes one fewer view, so the index i/(N-1) is stepped
                // back at each multiple of N-1. With N = 4: i = 0..2 give 0; i = 3 gives 1, moved
                // back to 0; i = 4 and 5 give 1; i = 6 gives 2, moved back to 1.
                int index = i/(_seasonInfoViewsInPanelCount - 1);

                if (i >= _seasonInfoViewsInPanelCount - 1 && i%(_seasonInfoViewsInPanelCount - 1) == 0)
                {
                    index--;
                }

                _seasonInfoViews[i] = ObjectCreator<SeasonInfoView>
                    .CreateObjectWithComponent(_seasonInfoViewPrefab,_seasonInfoPanels[index].ParentTransform);
            }
        }

        private void InstantiateSeasonInfoPanels(int panelsCount)
        {
            for (int i = 0; i < panelsCount; i++)
            {
                _seasonInfoPanels[i] = ObjectCreator<SeasonInfoPanel>
                    .CreateObjectWithComponent(_seasonInfoPanelPrefab,_panelsParentTransform);
            }
        }

        private void InitializeSeasonInfoPanelsArray(int length)
        {
            _seasonInfoPanels = new SeasonInfoPanel[length];
        }

        private void InitializeSeasonInfoViewsArray(int length)
        {
            _seasonInfoViews = new SeasonInfoView[length];
        }

        /// <summary>
        /// Leaves all elements untouched when there are fewer of them than colours. Otherwise, with
        /// 3 colours and 10 elements, elements 0 to 2 get colours 0 to 2 on both text and position
        /// frame, and the rest keep their current look.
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
