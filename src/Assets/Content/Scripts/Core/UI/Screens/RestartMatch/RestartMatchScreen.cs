/*
 * Shows a match summary panel. Initialize fills the single MatchView with both teams' short names
 * and icons and the live goal counts from MatchLogic, then activates the object; Close simply
 * hides it again.
 */
using Assets.Content.Scripts.System;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.RestartMatch
{
    public class RestartMatchScreen : MonoBehaviour
    {
        [SerializeField] private MatchView _currentMatchView;

        public void Initialize(Match<TeamModel> match)
        {
            UpdateMatchView(match);

            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        private void UpdateMatchView(Match<TeamModel> match)
        {
            _currentMatchView.SetHomeTeamName(match.HomeTeam.ShortName);
            _currentMatchView.SetGuestTeamName(match.GuestTeam.ShortName);

            _currentMatchView.SetHomeTeamIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon(match.HomeTeam.TeamType));
            _currentMatchView.SetGuestTeamIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon(match.GuestTeam.TeamType));
            _currentMatchView.SetHomeScore(MatchLogic.Instance.CountGoalMe);
            _currentMatchView.SetGuestScore(MatchLogic.Instance.CountGoalAi);
        }
    }
}
