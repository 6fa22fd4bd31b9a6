/*
 * Win result screen, filled on each activation from GameManager. It shows a trophy sprite picked
 * by game mode and tournament, the user's team icon and upper-cased name, competition statistics,
 * the team ranking from the team list and the player's rating bar. The new-league button deletes
 * the competition, pops this screen and shows Start.
 */
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.TournamentResult.Victory
{
    public class VictoryScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Header("CupIcons")]
        [SerializeField]
        private Sprite[] _cupInResultScreenIcons;
        [SerializeField]
        private Sprite[] _leageInResultScreenIcons;

        [Header("TeamInfo")]
        [SerializeField]
        private Image _teamIconHolder;

        [SerializeField]
        private Text _teamNameHolder;

        [Space]
        [HideInInspector]
        [SerializeField]
        private Text _rewardValueHolder;
        /// <summary>
        /// Hidden in the Inspector but still serialized, and it must be assigned, since Initialize
        /// always writes its sprite.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private Image _cupIconHolder;

        [SerializeField]
        private Text _teamRatingPointsHolder;

        [SerializeField]
        private RatingBarView _ratingBarView;

        [Space]
        [SerializeField]
        private CupStatisticsView _cupStatisticsView;

        private GameManager _gameManager;

        public void Initialize()
        {
            // Set first, because SetTeamRatingPoints reads it.
            _gameManager = GameManager.Instance;

            SetIconInResultScreen(_gameManager.CurrentCupTournament);
            SetWonTeamInfo(_gameManager.CurrentCompetition.UserTeamModel);
            SetCupStatisticsView(_gameManager.CurrentCompetition.Statistics);
            SetTeamRatingPoints();
            SetRatingBar();
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        public void OnStartNewLeageButtonClicked()
        {
            // Close pops this screen and reactivates the previous one before ShowScreen replaces
            // it with Start.
            GameManager.Instance.CurrentCompetition.DeleteCompetition();
            Close();
            _uiController.ShowScreen(ScreenType.Start);
        }

        private void SetIconInResultScreen(Tournament tournament)
        {
            // Cup mode uses the cup sprites, and every other mode falls back to the league
            // sprites.
            _cupIconHolder.sprite = GameManager.Instance.CurrentGameMode == GameMode.Cup ? GetCupIconByTournamentType(tournament) : GetLeageIconByTournamentType(tournament);
        }

        private void SetWonTeamInfo(TeamModel teamModel)
        {
            _teamIconHolder.sprite = Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon(teamModel.TeamType);
            _teamNameHolder.text = teamModel.Name.ToUpper();
        }

        private void SetRweardInfo(CompetitionFeatures competitionFeatures)
        {
            _rewardValueHolder.text = competitionFeatures.Reward.ToString();
        }

        private void SetCupStatisticsView(CompetitionStatistics competitionStatistics)
        {
            _cupStatisticsView.GoalsValue.text = competitionStatistics.Goals.ToString();
            _cupStatisticsView.MissesValue.text = competitionStatistics.Missed.ToString();
            _cupStatisticsView.ShotsValue.text = competitionStatistics.Shots.ToString();
            _cupStatisticsView.MatchesValue.text = competitionStatistics.Matches.ToString();
        }

        private void SetTeamRatingPoints()
        {
            // Same lookup as on the defeat screen: the team whose TeamId equals the TeamType's
            // integer value, throwing if no team matches.
            _teamRatingPointsHolder.text = Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList.Find(v => v.TeamId == (int)_gameManager.CurrentCompetition.UserTeamModel.TeamType).Ranking.ToString();
        }

        private void SetRatingBar()
        {
            _ratingBarView.SetRatingValue(Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerInformation.Ranking);
        }

        private Sprite GetCupIconByTournamentType(Tournament tournament)
        {
            // Indexed by the enum's integer value, so the array needs a sprite at every index a
            // Tournament value can take. A value of 2 picks the third sprite, and a shorter array
            // throws IndexOutOfRangeException.
            return _cupInResultScreenIcons[(int)tournament];
        }

        private Sprite GetLeageIconByTournamentType(Tournament tournament)
        {
            // Same indexing rule, applied to the league sprites.
            return _leageInResultScreenIcons[(int)tournament];
        }
    }
}
