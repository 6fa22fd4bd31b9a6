/*
 * Warning shown before starting a new league. It displays the user's current cup stage text, the
 * current match's two teams by short name and icon, and the player's rating bar. Confirming
 * deletes the current competition and only closes, returning to whatever screen lies below in
 * UIController's stack.
 */
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Warning
{
    public class NewLeageWarningScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [SerializeField]
        private Text _currentStageInfo;

        [SerializeField]
        private MatchView _currentMatchView;

        [Space]
        [SerializeField]
        private RatingBarView _ratingBarView;

        /// <summary>
        /// global:: picks the top-level Cup type rather than anything named Cup in the enclosing
        /// namespaces.
        /// </summary>
        private global::Cup _cup;

        public void Initialize()
        {
            // Re-read on each Initialize so the views reflect the cup's current match and stage.
            _cup = global::Cup.Instance;
            UpdateCurrentStageInfo();
            UpdateCurrentMatchView();
            UpdateRatingBar();
        }

        private void UpdateCurrentMatchView()
        {
            _currentMatchView.SetHomeTeamName(_cup.CurrentUserMatch.HomeTeam.ShortName);
            _currentMatchView.SetGuestTeamName(_cup.CurrentUserMatch.GuestTeam.ShortName);
            _currentMatchView.SetHomeTeamIcon(Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon(_cup.CurrentUserMatch.HomeTeam.TeamType));
            _currentMatchView.SetGuestTeamIcon(Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon(_cup.CurrentUserMatch.GuestTeam.TeamType));
        }

        private void UpdateCurrentStageInfo()
        {
            _currentStageInfo.text = _cup.CurrentStageInfo;
        }

        public void OnStartNewLeageButtonClicked()
        {
            // Unlike the result screens, this does not show Start afterwards.
            GameManager.Instance.CurrentCompetition.DeleteCompetition();
            Close();
        }

        private void UpdateRatingBar()
        {
            _ratingBarView.SetRatingValue( Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerInformation.Ranking);
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }
    }
}
