/*
 * Second-place result screen that, on each activation, shows the user's team icon and upper-cased
 * name from the current competition. Closing it pops it from UIController's stack and reactivates
 * the screen below.
 */
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.TournamentResult.SecondPlace
{
    public class SecondPlaceScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Space]
        [SerializeField]
        private Image _teamIconHolder;
        [SerializeField]
        private Text _teamPlaceNameHolder;

        private GameManager _gameManager;

        public void Initialize()
        {
            _gameManager = GameManager.Instance;

            SetSecondPlaceTeamInfo(_gameManager.CurrentCompetition.UserTeamModel);
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        /// <summary>
        /// The icon comes from the content provider, looked up by the team's TeamType.
        /// </summary>
        private void SetSecondPlaceTeamInfo(TeamModel teamModel)
        {
            _teamIconHolder.sprite = Singleton<ApplicationController>.Instance.ContentProvider
                .GetTeamIcon(teamModel.TeamType);

            _teamPlaceNameHolder.text = teamModel.Name.ToUpper();
        }
    }
}
