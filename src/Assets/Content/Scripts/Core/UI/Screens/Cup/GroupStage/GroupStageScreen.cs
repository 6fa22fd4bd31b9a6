/*
 * Draws the user's cup group: the group table, the next match's team names, the group's match
 * results and the player's ranking bar, all read from the cup singleton taken in Initialize.
 * Whether the group stage is finished decides both a masking overlay and what the start button
 * does: it starts the play-off once the group is done, and otherwise moves to the next cup match.
 * Match rows are created from a template only on the first Initialize and refilled on later calls,
 * while the table rows are fixed views that are refilled and re-highlighted each time.
 */
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Cup.GroupStage
{
    public class GroupStageScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Space]
        [SerializeField]
        private RatingBarView _ratingBarView;

        [Header("Group")]
        [SerializeField]
        private GroupView _groupView;

        [SerializeField]
        private GameObject _groupStageMask;

        [Header("Essential Buttons")]
        [SerializeField]
        private Button _startPlayOffButton;

        [Header("Matches")]
        [SerializeField]
        private Transform _matchesContentHolder;
        [SerializeField]
        private MatchView _matchViewTemplate;

        [SerializeField]
        private MatchView _currentMatchView;

        private MatchView[] _matchViews;
        private bool _matchesViewsAreInitialized = false;

        private global::Cup _cup;

        public void Initialize()
        {
            // The cup must be fetched first, since every update below reads from it.
            _cup = global::Cup.Instance;

            UpdateGroupTable();
            UpdateCurrentMatch();
            UpdateMatches();
            UpdateRatingBarView();
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        # region GroupView

        private void UpdateGroupTable()
        {
            UpdateGroupView();
            if (_cup.GroupStageIsCompleted)
            {
                ConcludeGroupStage();
            }
            else
            {
                ResetGroupStageMode();
            }
        }

        private void UpdateGroupView()
        {
            // Table row i shows the team at index i of the group, so displayed positions follow
            // the order of the group's team list; both collections need at least TeamsInGroupCount
            // entries.
            for (var i = 0; i < _cup.CupFeatures.TeamsInGroupCount; i++)
            {
                TeamInLeageTableView teamView = _groupView.TeamsInGroup[i];
                TeamModel teamModel = _cup.UserTeamGroup.Teams[i];

                if (teamModel.TeamType == _cup.UserTeamModel.TeamType)
                {
                    // Slot 0 is passed for table rows, while the play-off screen uses slots 0 and
                    // 1 for home and guest.
                    UIUtil.HighlightTarget(teamView, 0);
                }
                else if (teamView.IsHighlighted)
                {
                    UIUtil.UnHighlightTarget(teamView, 0);
                }

                UpdateTeamInGroupView(teamView, teamModel, i + 1);
            }

            _groupView.GroupLabel.text = _cup.UserTeamGroup.GroupChar.ToString().ToUpper();
            // The stored match number starts at zero and is shown from one, e.g. 0 displays as 1.
            _groupView.CurrentGroupMatchNumber.text = (_cup.CurrentGroupMatchNumber + 1).ToString();

            UpdateChangeTeamFunctionAvailability();
        }

        private void UpdateChangeTeamFunctionAvailability()
        {
            UpdateChangeTeamFunctionAvailability(_cup.UserTeamModel);
        }

        private static void UpdateTeamInGroupView(TeamInLeageTableView teamView, TeamModel teamModel, int position)
        {
            teamView.SetDraws(teamModel.Draw);
            teamView.SetIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon(teamModel.TeamType));
            teamView.SetLoses(teamModel.Lose);
            teamView.SetMatches(teamModel.Matches);
            teamView.SetName(teamModel.Name.ToUpper());
            teamView.SetPoints(teamModel.Points);
            teamView.SetPosition(position);
            teamView.SetWins(teamModel.Won);
        }

        private void ActivateGroupStageMask()
        {
            _groupStageMask.SetActive(true);
        }

        private void DeactivateGroupStageMask()
        {
            _groupStageMask.SetActive(false);
        }

        private void UpdateChangeTeamFunctionAvailability(TeamModel userTeamModel)
        {
            OldUIController.Instance.UpdateChangeTeamFunctionAvailability(userTeamModel, GameMode.Cup);
        }

        private void ConcludeGroupStage()
        {
            ActivateGroupStageMask();
            // Clearing listeners first keeps repeated Initialize calls from stacking handlers,
            // which would otherwise fire several actions on one click.
            _startPlayOffButton.onClick.RemoveAllListeners();
            _startPlayOffButton.onClick.AddListener(GameManager.Instance.StartNewPlayOff);
        }

        private void ResetGroupStageMode()
        {
            DeactivateGroupStageMask();
            _startPlayOffButton.onClick.RemoveAllListeners();
            _startPlayOffButton.onClick.AddListener(GameManager.Instance.GoToNextCupMatch);

        }

        # endregion

        # region MatchesViews

        /// <summary>
        /// Updates matches table view with corresponding array of match models.
        /// If match views are not initialized view will be initialized with a corresponding data.
        /// </summary>
        private void UpdateMatchesTable(Match<TeamModel>[] matchModels)
        {
            // Views are built once for the length of the first models array; later arrays are
            // written into those same views.
            if (!_matchesViewsAreInitialized)
            {
                InitializeMatchesTable(matchModels.Length);
            }

            InitializeMatchViews(matchModels);
        }

        /// <summary>
        /// Initializes match views array with corresponding length.
        /// Instantiates match views which is in array with corresponding amount.
        /// Setups initialization bool variable(_matchesViewsAreInitialized) to true.
        /// </summary>
        private void InitializeMatchesTable(int numberOfMatches)
        {
            InitializeMatchViewsArray(numberOfMatches);
            InstantiateMatchViews(numberOfMatches);
            _matchesViewsAreInitialized = true;
        }

        /// <summary>
        /// Fills views in match views array with a corresponding data from match models array.
        /// </summary>
        private void InitializeMatchViews(Match<TeamModel>[] matchModels)
        {
            // The loop runs over the views, not the models, so each later models array must have
            // at least as many matches as the first one did.
            for (var i = 0; i < _matchViews.Length; i++)
            {
                _matchViews[i].SetHomeTeamIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon(matchModels[i].HomeTeam.TeamType));
                _matchViews[i].SetGuestTeamIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon(matchModels[i].GuestTeam.TeamType));
                _matchViews[i].SetHomeScore(matchModels[i].HomeScore);
                _matchViews[i].SetGuestScore(matchModels[i].GuestScore);
                _matchViews[i].SetMatchViewDependingOnResult(matchModels[i].Result);
            }
        }

        /// <summary>
        /// Instantiates match views with corresponding amount.
        /// </summary>
        private void InstantiateMatchViews(int numberOfViews)
        {
            for (var i = 0; i < numberOfViews; i++)
            {
                // View i is later filled from model i of whatever array is passed in.
                _matchViews[i] = ObjectCreator<MatchView>.CreateObjectWithComponent(_matchViewTemplate, _matchesContentHolder);
            }
        }

        /// <summary>
        /// Initializes match views array with corresponding length/
        /// </summary>
        private void InitializeMatchViewsArray(int length)
        {
            _matchViews = new MatchView[length];
        }

        #endregion

        /// <summary>
        /// Feeds the user's group matches to the table, creating its views on the first call.
        /// </summary>
        private void UpdateMatches()
        {
            UpdateMatchesTable(_cup.UserGroupMatches);
        }

        private void UpdateCurrentMatch()
        {
            SetCurrentMatchView(_cup.CurrentUserMatch);
        }

        private void SetCurrentMatchView(Match<TeamModel> match)
        {
            // Only the team names are set here; scores and icons of the current match are not
            // touched.
            _currentMatchView.SetHomeTeamName(match.HomeTeam.Name);
            _currentMatchView.SetGuestTeamName(match.GuestTeam.Name);
        }

        private void UpdateRatingBarView()
        {
            // The bar shows the player's stored ranking from the database holder, not a value from
            // the cup.
            _ratingBarView.SetRatingValue(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Ranking);
        }
    }
}
