/*
 * Builds the rating screen, which has three tabs: a team ranking, player rankings by country and
 * by world, and personal statistics with recent matches. Initialize reads lists from
 * ApplicationController's DataBaseHolder and creates the row views on the first call only, guarded
 * by flags. It then fills the rows, wires the tab toggles and the scroll indicator, and sets the
 * header flag and rating bar. Each tab action turns the content holders on or off. The indicator's
 * step event swaps the tab title and icon. Close unsubscribes and deactivates the toggles before
 * UIController closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.Core.UI.Common.ScrollBarIndicator;
using Assets.Content.Scripts.Core.UI.Common.Toggles;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Content.Scripts.Core.UI.Screens.Rating
{
    public class RatingScreen : MonoBehaviour, IScreen
    {
        #region Inspector Variables

        /// <summary>
        /// Closes this screen and opens the options screen.
        /// </summary>
        [SerializeField] private UIController _uiController;

        [Space]
        [SerializeField] private Image _countryFlagHolder;

        [Space]
        [SerializeField] private RatingBarView _ratingBarView;

        [Header("Players Rating View Rule")]
        [SerializeField] private PlayersRatingViewRule _playersRatingViewRule;

        [Header("Scroll Content Holders")]
        [SerializeField] private ScrollRect _mainScrollRect;
        /// <summary>
        /// The child count of this rect's content sets the number of scroll indicator steps, and
        /// this rect is visible only on the player tab.
        /// </summary>
        [SerializeField] private ScrollRect _playersRatingScrollRect;
        [SerializeField] private RectTransform _teamRatingContentHolder;
        [SerializeField] private RectTransform _playerCountryRatingContentHolder;
        [SerializeField] private RectTransform _playerWorldRatingContentHolder;
        [SerializeField] private RectTransform _lastMatchesContentHolder;

        [Header("Scroll Element Prefabs")]
        [SerializeField] private ElementInRatingView _teamInRatingPrefab;
        [SerializeField] private ElementInRatingView _playerInRatingPrefab;
        [SerializeField] private MatchView _matchViewPrefab;

        [Space]
        [SerializeField] private int _lastMatchesCount = 10;

        [Header("Personal Statistics")]
        [SerializeField] private PersonalStatisticsView _personalStatisticsView;

        [Header("Toggles")]
        [SerializeField] private TabTogglesGroup _tabTogglesGroup;

        [SerializeField] private Text _ratingTabLabelHolder;
        [SerializeField] private Image _ratingTabIconHolder;

        /// <summary>
        /// ChangeTabTitle indexes these arrays by indicator step, so each needs an entry for every
        /// step. Icon slot 0 is never read, because step 0 shows the player's country flag.
        /// </summary>
        [SerializeField] private String[] _ratingTabLabelValues;
        [SerializeField] private Sprite[] _ratingTabIconValues;

        [Header("Visible Or Hidden Objects")]
        [SerializeField] private GameObject _scrollBarGameObject;

        [Header("Highlight Colors")]
        [SerializeField] private Color[] _ratingHighlightColors;

        [Space]
        [SerializeField] private Common.ScrollBarIndicator.ScrollBarIndicator _scrollBarIndicator;

        #endregion

        #region Private Data
        /// <summary>
        /// These row views are created once and reused. Index i always displays entry i of the
        /// matching data list.
        /// </summary>
        private ElementInRatingView[] _teamInRatingViews;

        private ElementInRatingView[] _playerInCountryRatingViews;
        private ElementInRatingView[] _playerInWorldRatingViews;

        private MatchView[] _matchViews;

        private List<CountryRankings> _playersInCountryInfo;
        private List<WorldRankings> _playersInWorldInfo;
        private List<TeamsRankings> _teamsInfo;
        private PlayerStatistic[] _matchesInfo;

        /// <summary>
        /// These flags are set after the rows are created, so a later update only refills the
        /// existing rows and does not instantiate duplicates.
        /// </summary>
        private Boolean _teamRatingViewsAreInitialized;
        private Boolean _playerRatingViewsAreInitialized;
        private Boolean _matchesViewsAreInitialized;

        /// <summary>
        /// The order sets the meaning of each toggle: index 0 shows teams, 1 shows players, and 2
        /// shows personal statistics.
        /// </summary>
        private Action[] _tabTogglesActions;
        #endregion

        #region Interface Methods

        /// <summary>
        /// The data tables are built first. The scroll indicator is then sized from the player
        /// scroll rect's children, and the step handler is attached only after the indicator is
        /// initialized.
        /// </summary>
        public void Initialize()
        {
            InitializeTeamsRatingData();
            InitializePlayersRatingData();
            InitializeMatchesData();

            InitializeTabTogglesGroup();
            InitializeScrollBarIndicator();

            // Close removes this handler. Calling Initialize again without a Close in between
            // subscribes ChangeTabTitle a second time, so each step change would run it twice.
            _scrollBarIndicator.OnStepChanged += ChangeTabTitle;

            UpdatePersonalStatistics(PlayerStatisticsHandler.PlayerStatistics);
            UpdateCountryFlag();
            UpdateRatingBarView();
        }

        public void Close()
        {
            // The handler is removed before the screen closes, so a closed screen no longer
            // rewrites the tab title.
            _scrollBarIndicator.OnStepChanged -= ChangeTabTitle;

            _tabTogglesGroup.Deactivate();

            _uiController.CloseScreen();
        }

        public void OnOptionsButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.Options);
        }

        private void InitializeScrollBarIndicator()
        {
            // The number of steps equals the number of direct children under the player scroll
            // content. For example, 2 children give steps 0 and 1.
            _scrollBarIndicator.Initialize(_playersRatingScrollRect.content.childCount);
        }

        private void UpdateRatingBarView()
        {
            _ratingBarView.SetRatingValue(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Ranking);
        }
        #endregion

        #region Tab Toggles
        /// <summary>
        /// TabTogglesGroup calls these actions by index, so reordering this array changes which tab
        /// each toggle opens.
        /// </summary>
        private void InitializeTabTogglesGroup()
        {
            _tabTogglesActions = new Action[]
            {
                ShowTeamRating,
                ShowPlayerRating,
                ShowPersonalStatistics
            };

            _tabTogglesGroup.Initialize(_tabTogglesActions);
        }

        /// <summary>
        /// Points the main scroll rect at the team list so dragging scrolls teams. It shows the
        /// scroll bar and hides the page indicator.
        /// </summary>
        public void ShowTeamRating()
        {
            _teamRatingContentHolder.gameObject.SetActive(true);
            _playersRatingScrollRect.gameObject.SetActive(false);
            _personalStatisticsView.gameObject.SetActive(false);

            _mainScrollRect.content = _teamRatingContentHolder;

            SetRatingContentActiveState(true);
            SetScrollIndicatorActiveState(false);
        }

        /// <summary>
        /// Leaves the main scroll rect's content unchanged, hides the scroll bar and shows the page
        /// indicator used to move between the player tables.
        /// </summary>
        public void ShowPlayerRating()
        {
            _teamRatingContentHolder.gameObject.SetActive(false);
            _playersRatingScrollRect.gameObject.SetActive(true);
            _personalStatisticsView.gameObject.SetActive(false);

            SetRatingContentActiveState(false);
            SetScrollIndicatorActiveState(true);
        }

        /// <summary>
        /// Hides both rating views and both scroll controls, leaving only the statistics panel
        /// visible.
        /// </summary>
        public void ShowPersonalStatistics()
        {
            _teamRatingContentHolder.gameObject.SetActive(false);
            _playersRatingScrollRect.gameObject.SetActive(false);
            _personalStatisticsView.gameObject.SetActive(true);

            SetRatingContentActiveState(false);
            SetScrollIndicatorActiveState(false);
        }

        /// <summary>
        /// Runs on every indicator step. For example, step 1 sets label[1] and icon[1]. Step 0
        /// takes the label from the array but uses the local player's country flag as the icon.
        /// </summary>
        private void ChangeTabTitle(Int32 index)
        {
            _ratingTabLabelHolder.text = _ratingTabLabelValues[index];

            if (index == 0)
            {
                _ratingTabIconHolder.sprite = ApplicationController.Instance.ContentProvider.GetCountryFlag(
                        ApplicationController.Instance.DataBaseHolder.PlayerInformation.CountryId);
            }
            else
            {
                _ratingTabIconHolder.sprite = _ratingTabIconValues[index];
            }
        }

        #endregion

        #region Rating Contains Implementation
        /// <summary>
        /// Both lists must be present. If either is null, the error is logged and no player rows
        /// are created, so the initialized flag stays false.
        /// </summary>
        private void InitializePlayersRatingData()
        {
            _playersInCountryInfo = ApplicationController.Instance.DataBaseHolder.CountrysRankings;
            _playersInWorldInfo = ApplicationController.Instance.DataBaseHolder.WorldRankings;

            if (_playersInCountryInfo == null || _playersInWorldInfo == null)
            {
                Debug.LogError(String.Format("[{0}][CheckErrors]ERROR: CountryRankigs or WorldRankings is null",
                                                GetType().Name));
                return;
            }

            UpdatePlayerRatingTable(_playersInCountryInfo, _playersInWorldInfo);
        }

        /// <summary>
        /// A null team list logs an error and returns before any team rows exist.
        /// </summary>
        private void InitializeTeamsRatingData()
        {
            _teamsInfo = ApplicationController.Instance.DataBaseHolder.TeamsList;

            if (_teamsInfo == null)
            {
                Debug.LogError(String.Format("[{0}][CheckErrors]ERROR: TeamsRankings is null", GetType().Name));
                return;
            }

            // Sorts in place from highest to lowest Ranking, because the comparer subtracts c1
            // from c2. For example, rankings 5 and 9 put 9 first. The sort has to come first
            // because row positions are taken from list order.
            _teamsInfo.Sort((c1, c2) => c2.Ranking - c1.Ranking);

            // UserTeamModel picks the row to highlight. If it is null, no team row is highlighted.
            UpdateTeamRatingTable(_teamsInfo, global::Cup.Instance.UserTeamModel);
        }

        private void InitializeMatchesData()
        {
            _matchesInfo = ApplicationController.Instance.DataBaseHolder.PlayerStatistic.ToArray();

            if (_matchesInfo == null)
            {
                Debug.LogError(String.Format("[{0}][CheckErrors]ERROR: PlayerStatistic is null", GetType().Name));
                return;
            }

            UpdateMatchesTable(_matchesInfo);
        }

        #region Player Rating
        /// <summary>
        /// The first call creates TotalElementsNumber rows for each table. Every call then hides
        /// all rows and re-enables only the rows that get data, so a shorter list leaves its
        /// trailing rows hidden.
        /// </summary>
        private void UpdatePlayerRatingTable(IList<CountryRankings> playersCountryInfo, IList<WorldRankings> playersWorldInfo)
        {
            if (!_playerRatingViewsAreInitialized)
            {
                InitializePlayerCountryRatingTable(_playersRatingViewRule.TotalElementsNumber);
                InitializePlayerWorldRatingTable(_playersRatingViewRule.TotalElementsNumber);

                _playerRatingViewsAreInitialized = true;
            }

            DeactivatePlayerInCountryRatingViews();
            DeactivatePlayerInWorldRatingViews();

            InitializePlayerInCountryRatingViews(playersCountryInfo);
            InitializePlayerInWorldRatingViews(playersWorldInfo);
        }

        /// <summary>
        /// Returns the local player's display name, adding a "player" prefix when the stored name
        /// parses as an integer. For example, "123" becomes "player123", while "abc" is returned
        /// unchanged.
        /// </summary>
        private String GetProcessedPlayerName(String playerName)
        {
            var number = 0;
            var success = Int32.TryParse(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name,
                                         out number);
            if (!success)
            {
                return ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name;
            }

            return String.Format("player{0}", ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name);
        }

        #region Country Rating
        private void InitializePlayerCountryRatingTable(Int32 numberOfPlayers)
        {
            InitializePlayerInCountryRatingViewsArray(numberOfPlayers);
            InstantiatePlayerInCountryRatingViews(numberOfPlayers);
        }

        private void InitializePlayerInCountryRatingViews(IList<CountryRankings> playersInfo)
        {
            var totalElements = _playersRatingViewRule.TotalElementsNumber;
            // Rebuilds the local player's display name with the same numeric-prefix rule as
            // GetProcessedPlayerName. Each row's name is compared against it to pick the
            // highlighted row.
            String name = String.Format("player{0}", ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name);
            int result = 0;
            bool isNumber = Int32.TryParse(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name, out result);
            if (!isNumber)
            {
                name = ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name;
            }

            // Caps the filled rows at the list length. For example, a rule of 50 rows and 20
            // entries fills rows 0 to 19 and leaves 20 to 49 hidden.
            if (playersInfo.Count < _playersRatingViewRule.TotalElementsNumber)
            {
                totalElements = playersInfo.Count;
            }

            // Colors go to the first rows of the array, which hold the top entries of the list.
            HighlightRatingElements(_playerInCountryRatingViews);

            for (var i = 0; i < totalElements; i++)
            {
                _playerInCountryRatingViews[i].PositionHolder.text = playersInfo[i].Position.ToString();
                // Every country row shows the local player's country flag. The world table instead
                // shows each entry's own CountryId flag.
                _playerInCountryRatingViews[i].IconHolder.sprite = 
                        ApplicationController.Instance.ContentProvider.GetCountryFlag(
                        ApplicationController.Instance.DataBaseHolder.PlayerInformation.CountryId);
                _playerInCountryRatingViews[i].NameHolder.text = playersInfo[i].Name;
                _playerInCountryRatingViews[i].PointsHolder.text = playersInfo[i].Ranking.ToString();

                // Highlighting depends on exact string equality with the processed name, so two
                // entries with the same name would both be highlighted.
                _playerInCountryRatingViews[i].SetHighlightedBackgroundState(playersInfo[i].Name == name);
                _playerInCountryRatingViews[i].SetActiveState(true);
            }
        }
        #endregion

        #region World Rating
        private void InitializePlayerWorldRatingTable(Int32 numberOfPlayers)
        {
            InitializePlayerInWorldRatingViewsArray(numberOfPlayers);
            InstantiatePlayerInWorldRatingViews(numberOfPlayers);
        }

        private void InitializePlayerInWorldRatingViews(IList<WorldRankings> playersInfo)
        {
            var totalElements = _playersRatingViewRule.TotalElementsNumber;
            // Uses the same local-name rule as the country table, so the player's own row is
            // highlighted in both tables.
            String name = String.Format("player{0}", ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name);
            int result = 0;
            bool isNumber = Int32.TryParse(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name, out result);
            if (!isNumber)
            {
                name = ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name;
            }
            if (playersInfo.Count < _playersRatingViewRule.TotalElementsNumber)
            {
                totalElements = playersInfo.Count;
            }

            HighlightRatingElements(_playerInWorldRatingViews);
            
            for (var i = 0; i < totalElements; i++)
            {
                _playerInWorldRatingViews[i].PositionHolder.text = playersInfo[i].Position.ToString();
                // Each world row looks up the flag for its own entry's country.
                _playerInWorldRatingViews[i].IconHolder.sprite = ApplicationController.Instance.ContentProvider.GetCountryFlag(playersInfo[i].CountryId);
                _playerInWorldRatingViews[i].NameHolder.text = playersInfo[i].Name;
                _playerInWorldRatingViews[i].PointsHolder.text = playersInfo[i].Ranking.ToString();

                _playerInWorldRatingViews[i].SetHighlightedBackgroundState(playersInfo[i].Name == name);
                _playerInWorldRatingViews[i].SetActiveState(true);
            }
        }
        #endregion

        private void DeactivatePlayerInCountryRatingViews()
        {
            for (var i = 0; i < _playerInCountryRatingViews.Length; i++)
            {
                _playerInCountryRatingViews[i].SetActiveState(false);
            }
        }

        private void DeactivatePlayerInWorldRatingViews()
        {
            for (var i = 0; i < _playerInCountryRatingViews.Length; i++)
            {
                _playerInWorldRatingViews[i].SetActiveState(false);
            }
        }

        /// <summary>
        /// Creates every row under the country content holder. Rows stay hidden until they are
        /// filled.
        /// </summary>
        private void InstantiatePlayerInCountryRatingViews(Int32 numberOfViews)
        {
            for (var i = 0; i < numberOfViews; i++)
            {
                _playerInCountryRatingViews[i] =
                    ObjectCreator<ElementInRatingView>.CreateObjectWithComponent(_playerInRatingPrefab,
                        _playerCountryRatingContentHolder);
            }
        }

        private void InstantiatePlayerInWorldRatingViews(Int32 numberOfViews)
        {
            for (var i = 0; i < numberOfViews; i++)
            {
                _playerInWorldRatingViews[i] =
                    ObjectCreator<ElementInRatingView>.CreateObjectWithComponent(_playerInRatingPrefab,
                        _playerWorldRatingContentHolder);
            }
        }

        private void InitializePlayerInCountryRatingViewsArray(Int32 numberOfPlayers)
        {
            _playerInCountryRatingViews = new ElementInRatingView[numberOfPlayers];
        }

        private void InitializePlayerInWorldRatingViewsArray(Int32 numberOfPlayers)
        {
            _playerInWorldRatingViews = new ElementInRatingView[numberOfPlayers];
        }
        #endregion

        #region Team Rating
        /// <summary>
        /// On the first call the team table gets one row per team in the list. Later calls reuse
        /// those rows without resizing them.
        /// </summary>
        private void UpdateTeamRatingTable(IList<TeamsRankings> teamModels, TeamModel userTeamModel)
        {
            if (!_teamRatingViewsAreInitialized)
            {
                InitializeTeamRatingTable(teamModels.Count);
            }

            InitializeTeamInRatingViews(teamModels, userTeamModel);
        }

        private void InitializeTeamRatingTable(Int32 numberOfTeams)
        {
            InitializeTeamInRatingViewsArray(numberOfTeams);
            InstantiateTeamInRatingViews(numberOfTeams);

            _teamRatingViewsAreInitialized = true;
        }

        /// <summary>
        /// Fills every created row. The position number comes from the row index, so the list must
        /// already be sorted.
        /// </summary>
        private void InitializeTeamInRatingViews(IList<TeamsRankings> teamModels, TeamModel userTeamModel)
        {
            HighlightRatingElements(_teamInRatingViews);

            for (var i = 0; i < _teamInRatingViews.Length; i++)
            {
                // Positions are 1-based. For example, i = 0 shows "1".
                _teamInRatingViews[i].PositionHolder.text = (i + 1).ToString();
                _teamInRatingViews[i].NameHolder.text = teamModels[i].Name.ToUpper();
                _teamInRatingViews[i].PointsHolder.text = teamModels[i].Ranking.ToString();
                // The integer TeamId is cast to the TeamInstance enum to look up the icon.
                _teamInRatingViews[i].IconHolder.sprite = ApplicationController.Instance.ContentProvider.GetTeamIcon((TeamInstance)teamModels[i].TeamId);
               

                if (userTeamModel != null)
                {
                    // Highlights the row whose TeamId equals the user team's TeamType converted to
                    // an integer.
                    _teamInRatingViews[i].SetHighlightedBackgroundState((Int32)userTeamModel.TeamType == teamModels[i].TeamId);
                }
            }
        }

        private void InstantiateTeamInRatingViews(Int32 numberOfViews)
        {
            for (var i = 0; i < numberOfViews; i++)
            {
                _teamInRatingViews[i] =
                    ObjectCreator<ElementInRatingView>.CreateObjectWithComponent(_teamInRatingPrefab,
                        _teamRatingContentHolder);
            }
        }

        private void InitializeTeamInRatingViewsArray(Int32 numberOfTeams)
        {
            _teamInRatingViews = new ElementInRatingView[numberOfTeams];
        }
        #endregion

        /// <summary>
        /// Applies highlighting only when there are at least as many rows as colors. For example, 3
        /// colors and 2 rows color nothing, while 3 colors and 10 rows color rows 0 to 2.
        /// </summary>
        private void HighlightRatingElements(IList<ElementInRatingView> ratingElements)
        {
            if (ratingElements.Count < _ratingHighlightColors.Length)
            {
                return;
            }

            for (var i = 0; i < _ratingHighlightColors.Length; i++)
            {
                ratingElements[i].SetTextColor(_ratingHighlightColors[i]);
                ratingElements[i].SetPositionFrame(_ratingHighlightColors[i]);
            }
        }

        /// <summary>
        /// Only the team tab turns this scroll bar on.
        /// </summary>
        private void SetRatingContentActiveState(Boolean state)
        {
            _scrollBarGameObject.SetActive(state);
        }

        private void SetScrollIndicatorActiveState(Boolean state)
        {
            _scrollBarIndicator.gameObject.SetActive(state);
        }
        #endregion

        #region Personal Statistics
        /// <summary>
        /// Accuracy is shown with a "%" suffix. Points come from PlayerInformation.Ranking, which
        /// is also the value shown on the rating bar, not from the statistics object.
        /// </summary>
        private void UpdatePersonalStatistics(PlayerStatistics playerStatistics)
        {
            _personalStatisticsView.AccuracyView.Initialize(playerStatistics.Accuracy + "%");
            _personalStatisticsView.TournamentParticipationsView.Initialize(playerStatistics.Participations.ToString());
            _personalStatisticsView.TournamentVictoriesView.Initialize(playerStatistics.TournamentVictories.ToString());
            _personalStatisticsView.MatchVictoriesView.Initialize(playerStatistics.MatchVictories.ToString());
            _personalStatisticsView.PointsView.Initialize(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Ranking.ToString());
            _personalStatisticsView.MissesView.Initialize(playerStatistics.Misses.ToString());
            _personalStatisticsView.ShotsView.Initialize(playerStatistics.Shots.ToString());
            _personalStatisticsView.SecondPlaceTournamentView.Initialize(playerStatistics.SecondPlaces.ToString());
            _personalStatisticsView.GoalsView.Initialize(playerStatistics.ScoredGoals.ToString());
        }
        #endregion

        #region Last Matches Contains Implementation

        /// <summary>
        /// When the first record has Id -1, the history is treated as empty and no match views are
        /// created.
        /// </summary>
        private void UpdateMatchesTable(IList<PlayerStatistic> matchModels)
        {
            if (matchModels[0].Id == -1)
            {
                return;
            }
            if (!_matchesViewsAreInitialized)
            {
                InitializeMatchesTable(_lastMatchesCount);
            }

            InitializeMatchViews(matchModels);
        }

        /// <summary>
        /// Creates _lastMatchesCount views once, each starting hidden, and sets the flag so later
        /// calls only refill them.
        /// </summary>
        private void InitializeMatchesTable(Int32 numberOfMatches)
        {
            InitializeMatchViewsArray(numberOfMatches);
            InstantiateMatchViews(numberOfMatches);

            _matchesViewsAreInitialized = true;
        }

        private void InitializeMatchViews(IList<PlayerStatistic> matchModels)
        {
            var totalMatches = matchModels.Count;

            // Only the latest _lastMatchesCount entries are shown (the list is kept oldest first),
            // e.g. 25 records with the default 10 shows the last 10.
            if (totalMatches > _lastMatchesCount)
            {
                totalMatches = _lastMatchesCount;
            }
            // With no more records than the limit, Skip(0) keeps them all. For example, 4 records
            // fill views 0 to 3, and the rest stay hidden.
            matchModels = matchModels.Skip(matchModels.Count - totalMatches).ToList();

            for (var i = 0; i < totalMatches; i++)
            {
                // The stored team ids are cast to TeamInstance to look up the home and guest
                // icons.
                _matchViews[i].SetHomeTeamIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon((TeamInstance)matchModels[i].SelfTeamId));
                _matchViews[i].SetGuestTeamIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon((TeamInstance)matchModels[i].EnemyTeamId));
                _matchViews[i].SetHomeScore(matchModels[i].SelfGoals);
                _matchViews[i].SetGuestScore(matchModels[i].EnemyGoals);
                _matchViews[i].SetMatchViewDependingOnResult(MatchResult.Draw);
                _matchViews[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Views start hidden, so slots beyond the number of recorded matches never appear.
        /// </summary>
        private void InstantiateMatchViews(Int32 numberOfViews)
        {
            for (var i = 0; i < numberOfViews; i++)
            {
                _matchViews[i] =
                    ObjectCreator<MatchView>.CreateObjectWithComponent(_matchViewPrefab,
                        _lastMatchesContentHolder);
                _matchViews[i].gameObject.SetActive(false);
            }
        }

        private void InitializeMatchViewsArray(Int32 length)
        {
            _matchViews = new MatchView[length];
        }

        /// <summary>
        /// Sets the header flag from the player's CountryId, the same flag used for tab step 0.
        /// </summary>
        private void UpdateCountryFlag()
        {
            _countryFlagHolder.sprite = ApplicationController.Instance.ContentProvider.GetCountryFlag(ApplicationController.Instance.DataBaseHolder.PlayerInformation.CountryId);
        }
        #endregion
    }
}
