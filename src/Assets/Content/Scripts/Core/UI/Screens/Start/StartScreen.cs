/*
 * Drives the main menu. Initialize selects the World Cup tournament and restores the last picked
 * team from PlayerPrefs. It fills the ticker with country rankings and a rating table with teams,
 * both sorted by descending Ranking. It also switches continue/new-game objects by whether cup
 * saves exist, skins the player model and shows the current season and its remaining time. The
 * left and right buttons cycle _currentTeamNumber through team ids, refreshing the team view and
 * model and saving the choice. Once running, each ticker event hands over the next country ranking
 * until the list runs out. Close unsubscribes and stops the ticker before closing the screen.
 */
using Assets.Content.Scripts.Core.Pawn;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.Core.UI.Screens.HallOfFame;
using Assets.Content.Scripts.Core.UI.Screens.Start.Ticker;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Content.Scripts.Core.UI.Screens.Start
{
    public class StartScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Space]
        [SerializeField]
        private RatingBarView _ratingBarView;

        [Header("Scroll Content Holders")]
        [SerializeField]
        private Transform _ratingContentHolder;
        [SerializeField]
        private Transform _teamSelectionContentHolder;

        [Header("Scroll Element Prefabs")]
        [SerializeField]
        private ElementInRatingView _ratingElementPrefab;

        [Header("Activity Changable Objects")]
        [SerializeField]
        private GameObject[] _gameExistsStateObjects;
        [SerializeField]
        private GameObject[] _gameAbsendStateObjects;

        [Header("Highlight Colors")]
        [SerializeField]
        private Color[] _ratingHighlightColors;


        [Space]
        [SerializeField]
        private TeamInStartScreenView _teamInStartScreen;


        [Header("Player Model")]
        [SerializeField]
        private SkinnedMeshRenderer _playerModelMeshRenderer;
        [SerializeField]
        private PawnAnimatorControllerManager _pawnAnimatorControllerManager;

        [Space]
        [SerializeField]
        private SeasonInfoView _seasonInfoView;
        [SerializeField]
        private Text _currentSeasonNameHolder;
        [SerializeField]
        private Image _seasonBackgroundHolder;
        [SerializeField]
        private Sprite _normalBackground;
        [SerializeField]
        private Sprite _urgentBackground;
        [SerializeField]
        private int _criticalDaysNumber;

        [Space, SerializeField]
        private Ticker.Ticker _ticker;


        /// <summary>
        /// Created once, sized by the team count at the first fill, and reused on every later fill.
        /// </summary>
        private ElementInRatingView[] _teamInRatingViews;
        private bool _ratingViewsAreInitialized;
        private List<CountryRankings> _playersInfo;
        private List<TeamsRankings> _teamsInfo;
        /// <summary>
        /// PlayerPrefs key for the chosen team id, so the choice survives restarts.
        /// </summary>
        private const string CurrentTeamNumberSaveKey = "CURRENT_TEAM";
        /// <summary>
        /// Overwritten by LoadCurrentTeamNumberInfo before use.
        /// </summary>
        private int _currentTeamNumber = 1;

        /// <summary>
        /// Index of the next country ranking to hand to the ticker; it passes the end once all have
        /// been shown.
        /// </summary>
        private int _playersInfoTickerIndex;

        private bool _playersRatingDataIsInitialized;
        private bool _teamsRatingDataIsInitialized;

        /// <summary>
        /// Highest TeamId in TeamsList, recomputed on every read; Max throws if the list is empty.
        /// </summary>
        private int TeamsNumber
        {
            get
            {
                return Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList.Max(v => v.TeamId);
            }
        }
        
        public void Initialize()
        {
            // Subscribes before the ticker is filled and started, so the first scroll-out event
            // already reaches this screen. The screen is left without Close, so a repeated show
            // drops the earlier subscription and starts the players over.
            UnSignTickerEvent();
            SignTickerEvent();
            _playersInfoTickerIndex = 0;
            UIInputHandler.Instance.OnCupTournamentSelectButtonClicked((int)Tournament.WorldCup);

            // Loaded before any view reads _currentTeamNumber. The players data step must follow
            // the index reset above, since the first ticker fill advances that index.
            LoadCurrentTeamNumberInfo();

            InitializePlayersRatingData();
            InitializeTeamsRatingData();
            UpdateButtonsState();

            InitializePlayerModelAnimation();
            UpdatePlayerModel();

            UpdateTeamInStartScreenView();
            UpdateRatingBarView();
            UpdateCurrentSeasonInfo();
        }

        public void Close()
        {
            UnSignTickerEvent();
            _ticker.Deactivate();
            _uiController.CloseScreen();
        }

        private void UpdateRatingBarView()
        {
            _ratingBarView.SetRatingValue(Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerInformation.Ranking);
        }

        /// <summary>
        /// The current season sits at index SeasonPlayersFinalists.Count, one past the latest
        /// finished season, so AllSeasonsInfo needs more entries than that count.
        /// </summary>
        private void UpdateCurrentSeasonInfo()
        {
            List<AllSeasonsInfo> seasonsInfo = Singleton<ApplicationController>.Instance.DataBaseHolder.AllSeasonsInfo;
            int seasonEndInDays = Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonEndTime.Days;
            int seasonEndInHours = Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonEndTime.Hours;

            
            


            _seasonInfoView.NameHolder.text = seasonsInfo[Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonPlayersFinalists.Count].Name.ToUpper();
            _seasonInfoView.DaysLeftHolder.text = string.Format("{0} DAYS LEFT", seasonEndInDays);

            // Picks the wording. With 1 day it reads "1 DAY LEFT". With 0 days and 5 hours it
            // reads "5 HOURS LEFT". Any other day count keeps the plural "DAYS" text set above.
            if (seasonEndInDays == 1)
            {
                _seasonInfoView.DaysLeftHolder.text = string.Format("{0} DAY LEFT", seasonEndInDays);
            }
            else if (seasonEndInDays < 1)
            {
                _seasonInfoView.DaysLeftHolder.text = string.Format("{0} HOURS LEFT", seasonEndInHours);
            }
            
            _currentSeasonNameHolder.text = seasonsInfo[Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonPlayersFinalists.Count].Name.ToUpper();
            
            // The urgent background is used when the remaining whole days are at or below
            // _criticalDaysNumber, for example 2 days against a limit of 3.
            _seasonBackgroundHolder.sprite = Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonEndTime.Days <= _criticalDaysNumber ? _urgentBackground : _normalBackground;
        }

        public void OnShowAllTeamsButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.TeamSelection);
        }

        public void OnStartButtonClicked()
        {
            // The stored number is used directly as the team id.
            UIInputHandler.Instance.OnTeamSelectButtonClicked((TeamInstance)_currentTeamNumber);
        }

        public void OnStartNewGameButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.NewGameWarningScreen);
        }

        public void OnContinueButtonClicked()
        {
            GameManager.Instance.ContinueCup();
        }

        public void OnOptionsButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.Options);
        }

        public void OnRatingButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.RatingScreen);
        }

        public void OnHallOfFameButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.HallOfFameScreen);
        }


        private void InitializePlayersRatingData()
        {
            _playersInfo = Singleton<ApplicationController>.Instance.DataBaseHolder.CountrysRankings;
            // Sorts DataBaseHolder's list in place, highest Ranking first, before the ticker reads
            // it in order.
            _playersInfo.Sort((c1, c2) => { return c2.Ranking - c1.Ranking; });

            UpdateTickerFirstTime();
        }

        private void InitializeTeamsRatingData()
        {
            _teamsInfo = Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList;
            // Sorts the shared TeamsList in place, highest first. Min and Max over TeamId
            // elsewhere don't depend on this order.
            _teamsInfo.Sort((c1, c2) => { return c2.Ranking - c1.Ranking; });

            FillRatingTable();
        }

        private void FillRatingTable()
        {
            UpdateRatingTable(_teamsInfo, global::Cup.Instance.UserTeamModel);
        }

        private void UpdateRatingTable(IList<TeamsRankings> teamModels, TeamModel userTeamModel)
        {
            // Rows are built only on the first call. Later calls must pass at least as many teams
            // as rows, or the fill loop indexes past the list; extra teams get no row.
            if (!_ratingViewsAreInitialized)
            {
                InitializeRatingTable(teamModels.Count);
            }

            InitializeTeamInRatingViews(teamModels, userTeamModel);
        }

        private void InitializeRatingTable(int numberOfTeams)
        {
            InitializeTeamInRatingViewsArray(numberOfTeams);
            InstantiateTeamInRatingViews(numberOfTeams);

            _ratingViewsAreInitialized = true;
        }

        private void InitializeTeamInRatingViews(IList<TeamsRankings> teamModels, TeamModel userTeamModel)
        {
            if (teamModels == null)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: TeamsRankings is null", GetType().Name));

                return;
            }

            // Applies the colour rule shared with the other rating screen: colour i goes to row i,
            // and nothing is coloured if there are fewer rows than colours.
            HighlightRatingElements(_teamInRatingViews);

            for (int i = 0; i < _teamInRatingViews.Length; i++)
            {
                // The position is the row index plus one after the descending sort, not a stored
                // rank.
                _teamInRatingViews[i].PositionHolder.text = (i + 1).ToString();
                _teamInRatingViews[i].NameHolder.text = teamModels[i].Name.ToUpper();
                _teamInRatingViews[i].PointsHolder.text = teamModels[i].Ranking.ToString();
                _teamInRatingViews[i].IconHolder.sprite = Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon((TeamInstance)teamModels[i].TeamId);

                // When there is no user team, each row keeps whatever highlight it had before.
                if (userTeamModel != null)
                {
                    // The user's row is found by comparing its TeamType's integer value with
                    // TeamId.
                    _teamInRatingViews[i].SetHighlightedBackgroundState((Int32)userTeamModel.TeamType == teamModels[i].TeamId);
                }
            }
        }

        private void HighlightRatingElements(ElementInRatingView[] ratingElements)
        {
            if (ratingElements.Length < _ratingHighlightColors.Length)
            {
                return;
            }

            for (int i = 0; i < _ratingHighlightColors.Length; i++)
            {
                ratingElements[i].SetTextColor(_ratingHighlightColors[i]);
                ratingElements[i].SetPositionFrame(_ratingHighlightColors[i]);
            }
        }

        private void InstantiateTeamInRatingViews(int numberOfViews)
        {
            for (int i = 0; i < numberOfViews; i++)
            {
                _teamInRatingViews[i] = ObjectCreator<ElementInRatingView>.CreateObjectWithComponent(_ratingElementPrefab, _ratingContentHolder);
            }
        }

        private void InitializeTeamInRatingViewsArray(int numberOfTeams)
        {
            _teamInRatingViews = new ElementInRatingView[numberOfTeams];
        }

        public void OnLeftTeamSelectionButtonClicked()
        {
            DecrementCurrentTeamNumber();
            UpdateTeamInStartScreenView();
            UpdatePlayerModel();
            SaveCurrentTeamNumberInfo();
        }

        public void OnRightTeamSelectionButtonClicked()
        {
            IncrementCurrentTeamNumber();
            UpdateTeamInStartScreenView();
            UpdatePlayerModel();
            SaveCurrentTeamNumberInfo();
        }

        private void IncrementCurrentTeamNumber()
        {
            _currentTeamNumber++;

            // Past the highest id the number wraps to the smallest TeamId. With ids 1 to 8,
            // incrementing from 8 gives 9, which becomes 1.
            if (_currentTeamNumber > TeamsNumber)
            {
                _currentTeamNumber = Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList.Min(v => v.TeamId);
            }
        }

        private void DecrementCurrentTeamNumber()
        {
            _currentTeamNumber--;

            // Below 1 the number wraps to the highest id. With ids 1 to 8, decrementing from 1
            // gives 0, which becomes 8.
            if (_currentTeamNumber < 1)
            {
                _currentTeamNumber = TeamsNumber;
            }
        }

        private void UpdateTeamInStartScreenView()
        {
            _teamInStartScreen.TeamNameHolder.text = Singleton<ApplicationController>.Instance.ContentProvider.GetTeamName(_currentTeamNumber).ToUpper();
            _teamInStartScreen.TeamIconHolder.sprite = Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon((TeamInstance)_currentTeamNumber);
            _teamInStartScreen.CurrentTeamNumberHolder.text = _currentTeamNumber.ToString();
            _teamInStartScreen.TotalTeamsNumberHolder.text = TeamsNumber.ToString();
        }

        private void SaveCurrentTeamNumberInfo()
        {
            PlayerPrefs.SetInt(CurrentTeamNumberSaveKey, _currentTeamNumber);
        }

        private void LoadCurrentTeamNumberInfo()
        {
            // With nothing saved, the first choice is the smallest TeamId. A saved value is used
            // as stored, without checking it against TeamsList.
            if (!PlayerPrefs.HasKey(CurrentTeamNumberSaveKey))
            {
                _currentTeamNumber = Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList.Min(v => v.TeamId);
                return;
            }

            _currentTeamNumber = PlayerPrefs.GetInt(CurrentTeamNumberSaveKey);
        }

        private void InitializePlayerModelAnimation()
        {
            _pawnAnimatorControllerManager.Initialize();
            _pawnAnimatorControllerManager.SetAction(PawnStatus.Idle, PawnFinalStatus.Default);
        }

        private void UpdatePlayerModel()
        {
            _playerModelMeshRenderer.materials[0].mainTexture = Singleton<ApplicationController>.Instance.ContentProvider.GetPlayerModelTexture((TeamInstance)_currentTeamNumber);
        }

        private void UpdateButtonsState()
        {
            // The two object groups get opposite visibility, so exactly one group shows at a time.
            bool cupGameSavesExist = GameManager.Instance.CupGameSavesExist;

            for (int i = 0; i < _gameExistsStateObjects.Length; i++)
            {
                _gameExistsStateObjects[i].SetActive(cupGameSavesExist);
            }

            for (int i = 0; i < _gameAbsendStateObjects.Length; i++)
            {
                _gameAbsendStateObjects[i].SetActive(!cupGameSavesExist);
            }
        }


        private void SignTickerEvent()
        {
            _ticker.OnUpdateTickerContentView += UpdateTickerContent;
        }

        private void UnSignTickerEvent()
        {
            _ticker.OnUpdateTickerContentView -= UpdateTickerContent;
        }

        private void UpdateTickerContent()
        {
            // Once every ranking has been handed out, later events change nothing and the ticker
            // views keep their last content.
            if (_playersInfoTickerIndex > _playersInfo.Count - 1)
            {
                return;
            }

            // The index advances only after a successful read, so each ranking is shown once per
            // Initialize.
            TickerContent tickerContent = ConvertPlayerInfoToTickerContent(_playersInfo[_playersInfoTickerIndex]);
            _playersInfoTickerIndex++;

            _ticker.UpdateContentInfoWithStep(tickerContent);
        }

        private void UpdateTickerFirstTime()
        {
            // Fills at most one entry per ticker view. With 10 rankings and 4 views, rankings 0 to
            // 3 are shown and the next event continues from ranking 4.
            int ticketDataCount = _ticker.TickerDataCount;

            if (_playersInfo.Count < _ticker.TickerDataCount)    // to ticker elements instance's
            {
                ticketDataCount = _playersInfo.Count; 
            }

            TickerContent[] tickerContents = new TickerContent[ticketDataCount];

            for (int i = 0; i < ticketDataCount; i++)
            {
                tickerContents[i] = ConvertPlayerInfoToTickerContent(_playersInfo[i]);
                _playersInfoTickerIndex++;
            }

            // Content is set before the polling starts, so no view is empty when the first
            // scroll-out event fires.
            _ticker.UpdateContentInfo(tickerContents);
            _ticker.Initialize();
        }

        private TickerContent ConvertPlayerInfoToTickerContent(CountryRankings playerInfo)
        {
            // A null entry is logged, and null is passed on to the ticker.
            if (playerInfo == null)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: CountryRankings is null", GetType().Name));

                return null;
            }

            // No avatar sprite is supplied, so a ticker view with an avatar image gets its sprite
            // cleared.
            Sprite avatar = null;
            string name = playerInfo.Name;
            int points = playerInfo.Ranking;

            return new TickerContent
            {
                Avatar = avatar,
                Name = name,
                Points = points
            };
        }
    }
}
