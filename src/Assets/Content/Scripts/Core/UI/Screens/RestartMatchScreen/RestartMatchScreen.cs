/*
 * Fills a match view with both teams' short names, their icons from the application's content
 * provider and the current goal counts from the match logic singleton, then shows the screen;
 * Close hides it again.
 */
using Assets.Content.Scripts.System;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.RestartMatchScreen
{
    public class RestartMatchScreen : MonoBehaviour
    {
        [SerializeField] private MatchView _currentMatchView;

        public void Initialize(global::Match<TeamModel> match)
        {
            // The view is filled before activation so the screen appears with this match's data.
            UpdateMatchView(match);
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        private void UpdateMatchView(global::Match<TeamModel> match)
        {
            _currentMatchView.SetHomeTeamName(match.HomeTeam.ShortName);
            _currentMatchView.SetGuestTeamName(match.GuestTeam.ShortName);
            _currentMatchView.SetHomeTeamIcon(
                ApplicationController.Instance.ContentProvider.GetTeamIcon(match.HomeTeam.TeamType));
            _currentMatchView.SetGuestTeamIcon(
                ApplicationController.Instance.ContentProvider.GetTeamIcon(match.GuestTeam.TeamType));
            // Scores come from the MatchLogic singleton rather than the passed match, with home
            // taking CountGoalMe and guest CountGoalAi.
            _currentMatchView.SetHomeScore(MatchLogic.Instance.CountGoalMe);
            _currentMatchView.SetGuestScore(MatchLogic.Instance.CountGoalAi);
        }
    }
}
