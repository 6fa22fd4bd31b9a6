/*
 * Fills the league table screen from the global Leage singleton each time Initialize runs. It sets
 * the match-day number, the standings (passing the user's team along), the user's current match
 * with the user's side highlighted, and the change-team button. The button is shown only while the
 * user's team has played zero matches.
 */
using Assets.Content.Scripts.System.ServerProvider;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Leage.Main

{
    public class LeageTableScreen : MonoBehaviour,IScreen
    {

        [SerializeField] private UIController _uiController;
        [Space]
        [SerializeField] private LeageView _leageView;
        [Space]
        [SerializeField] private Button _changeTeamButton;


        private global::Leage _leage;

        public void Initialize()
        {
            _leage = global::Leage.Instance;

            UpdateLeageView();
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        private void UpdateLeageView()
        {
            SetMatchDay();
            UpdateTableView();
            UpdateCurrentMatchView();

            UpdateChangeTeamFunctionAvailability();
        }

        private void SetMatchDay()
        {
            // CurrentTour counts from zero, so tour 0 is shown as match day 1.
            _leageView.MatchDayNumberHolder.text = (_leage.CurrentTour + 1).ToString();
        }

        private void UpdateCurrentMatchView()
        {
            _leageView.CurrentMatchView.Initialize(_leage.CurrentUserMatch,true);
            HighlightUserTeamInMatch(_leageView.CurrentMatchView,_leage.CurrentUserMatch);
        }

        /// <summary>
        /// Slot 0 stands for the home side and slot 1 for the guest. The two checks are
        /// independent, so a match where both sides share the user's team type highlights both.
        /// </summary>
        private void HighlightUserTeamInMatch(MatchView matchView, Match<TeamModel> match)
        {
            if (match.HomeTeam.TeamType == _leage.UserTeamModel.TeamType)
            {
                UIUtil.HighlightTarget(matchView,0);
            }

            if (match.GuestTeam.TeamType == _leage.UserTeamModel.TeamType)
            {
                UIUtil.HighlightTarget(matchView, 1);
            }
        }

        private void UpdateTableView()
        {
            _leageView.UpdateTable(_leage.TableTeams, _leage.UserTeamModel);
        }

        private void UpdateChangeTeamFunctionAvailability()
        {
            UpdateChangeTeamFunctionAvailability(_leage.UserTeamModel);
        }

        private void UpdateChangeTeamFunctionAvailability(TeamModel userTeamModel)
        {
            _changeTeamButton.gameObject.SetActive(userTeamModel.Matches == 0);
        }
    }
}
