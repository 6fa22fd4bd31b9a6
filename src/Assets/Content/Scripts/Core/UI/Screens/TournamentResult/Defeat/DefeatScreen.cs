/*
 * Fills the defeat screen each time UIController activates it: competition statistics, the user's
 * team name, icon and ranking, the player's rating bar, and a posed 3D player model textured for
 * the user's team. The data comes from GameManager.Instance.CurrentCompetition and from the
 * ApplicationController singleton's database and content providers. The new-league button discards
 * the competition and routes back to the Start screen.
 */
using Assets.Content.Scripts.Core.Pawn;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.TournamentResult.Defeat
{
    public class DefeatScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Space]
        [SerializeField]
        private CupStatisticsView _cupStatisticsView;

        [SerializeField]
        private Image _userTeamIconHolder;

        [SerializeField]
        private Text _userTeamNameHolder;

        [SerializeField]
        private Text _teamRatingPointsHolder;

        [SerializeField]
        private RatingBarView _ratingBarView;

        [SerializeField]
        private Renderer _playerModelRenderer;

        [SerializeField]
        private PawnAnimatorControllerManager _pawnAnimatorControllerManager;

        private GameManager _gameManager;

        public void Initialize()
        {
            // Cached first because the rating lookup and the model texture both read it.
            _gameManager = GameManager.Instance;

            SetCupStatisticsView(_gameManager.CurrentCompetition.Statistics);
            SetTeamInfo(_gameManager.CurrentCompetition.UserTeamModel);
            SetTeamRatingPoints();
            SetRatingBar();

            InitializePlayerModelAnimation();
            UpdatePlayerModelTexture();
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        public void OnStartNewLeageButtonClicked()
        {
            // Close pops this screen and reactivates the one under it; ShowScreen then hides that
            // one and pushes Start.
            GameManager.Instance.CurrentCompetition.DeleteCompetition();
            Close();
            _uiController.ShowScreen(ScreenType.Start);
        }

        private void SetCupStatisticsView(CompetitionStatistics competitionStatistics)
        {
            _cupStatisticsView.GoalsValue.text = competitionStatistics.Goals.ToString();
            _cupStatisticsView.MissesValue.text = competitionStatistics.Missed.ToString();
            _cupStatisticsView.ShotsValue.text = competitionStatistics.Shots.ToString();
            _cupStatisticsView.MatchesValue.text = competitionStatistics.Matches.ToString();
        }

        private void SetTeamInfo(TeamModel team)
        {
            _userTeamNameHolder.text = team.Name.ToUpper();
            _userTeamIconHolder.sprite = Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon(team.TeamType);
        }

        private void SetTeamRatingPoints()
        {
            // Matches the team list by comparing TeamId with the user's TeamType as an integer. If
            // nothing matches, Find returns null and reading Ranking throws.
            _teamRatingPointsHolder.text = Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList.Find(v => v.TeamId == (int)_gameManager.CurrentCompetition.UserTeamModel.TeamType).Ranking.ToString();
        }

        private void SetRatingBar()
        {
            _ratingBarView.SetRatingValue(Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerInformation.Ranking);
        }
        
        private void InitializePlayerModelAnimation()
        {
            // The animator manager is initialized before the sad pose is set on it.
            _pawnAnimatorControllerManager.Initialize();
            _pawnAnimatorControllerManager.SetPosingAction(PawnPosingType.Sad);
        }

        private void UpdatePlayerModelTexture()
        {
            // Renderer.materials hands back this renderer's own material instances, so only this
            // model's first material gets the team texture.
            _playerModelRenderer.materials[0].mainTexture = Singleton<ApplicationController>.Instance.ContentProvider.GetPlayerModelTexture(_gameManager.CurrentCompetition.UserTeamModel.TeamType);
        }
    }
}
